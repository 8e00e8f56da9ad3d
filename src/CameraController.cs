/*
 * Shakes the camera around a fixed home position and forwards sky gradients to a
 * GradientBackground on the same object. OnShakeCamera, wired in Start to the shared game event,
 * starts a timed shake window. LateUpdate then jitters the camera each frame with a shrinking
 * magnitude until the window ends. After that it snaps the camera back to the position captured in
 * Awake.
 */
using MF;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [HideInInspector] public static CameraController instance;
    
    private GradientBackground gradientBackground;
    private Vector3 cameraDefaultPosition;
    
    public float shakeDuration = 0.3f;
    public float shakeMagnitude = 0.05f;
    private float shakeTimestamp = 0f;
    private bool flagShaked = false;
    private float currentShakeMagnitude = 0f;

    private void Awake()
    {
        // Any object that has not passed Awake yet will see instance as null.
        instance = this;
        gradientBackground = GetComponent<GradientBackground>();
        // Home position is read once here, and LateUpdate forces the camera back to it every frame
        // when no shake is running.
        cameraDefaultPosition = transform.position;
    }

    private void LateUpdate()
    {
        // Shake window: OnShakeCamera sets the timestamp to now plus shakeDuration, so each call
        // restarts the full window.
        if (Time.time < this.shakeTimestamp)
        {
            this.flagShaked = true;
     
            Vector3 newPosition = this.cameraDefaultPosition; 
            newPosition.x += Random.Range(-currentShakeMagnitude, currentShakeMagnitude);
            newPosition.y += Random.Range(-currentShakeMagnitude, currentShakeMagnitude);
            newPosition.z += Random.Range(-currentShakeMagnitude, currentShakeMagnitude);
            
            // Magnitude decays by a factor of 0.8 per frame. From 0.05 at 60 fps, after 18 frames
            // it falls to about 0.0009, so most of the shake comes early.
            currentShakeMagnitude *= 0.8f;
             
            transform.position = newPosition;     
        }
        else
        {
            flagShaked = false;
            transform.position = cameraDefaultPosition;
        }
    }

    private void Start()
    {
        // Relies on GameController.Awake having created events. Unity runs Awake before any Start
        // for scene objects.
        GameController.instance.events.shakeCamera.AddListener(OnShakeCamera);
    }

    public void SetGradient(Gradient skyGradient)
    {
        SetGradient(skyGradient, MF.GradientType.Vertical);
    }

    public void SetGradient(Gradient skyGradient, MF.GradientType gradientType)
    {
        // With no GradientBackground component, this only logs and leaves the background
        // unchanged.
        if (gradientBackground)
        {
            gradientBackground.Gradient = skyGradient;
            gradientBackground.GradientType = gradientType;
            gradientBackground.SetDirty();
        }
        else
            Debug.Log("no gradient");
    }

    private void OnShakeCamera()
    {
        this.shakeTimestamp = Time.time + this.shakeDuration;
        this.flagShaked = true;
        this.currentShakeMagnitude = this.shakeMagnitude;
    }
}
