/*
 * A numbered cube that merges with an equal-numbered cube on contact and reports merges, coin
 * pickups and lose-zone entries to a LevelController. The flags moving, flying, justFired,
 * justCreated, shuffling and clearing decide when merging, speed damping, lose-zone checks and
 * targeting apply. OnFire, StartInvulnerability and StartShuffling set timed flags that Invoke
 * resets later. Clear cancels those resets, detaches the controller and deactivates the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class CubePrefab : MonoBehaviour
{
    public GameObject createEffect1;
    public GameObject createEffect2;

    public bool moving = false;
    public bool flying = false;

    [HideInInspector]
    public Rigidbody rb;

    [HideInInspector]
    public LevelController levelController;

    [HideInInspector]
    public bool clearing = false;

    [HideInInspector]
    public TextsPrefab texts;

    public int number = 2;

    [HideInInspector]
    public bool justCreated = false;
    [HideInInspector]
    public bool justFired = false;

    [HideInInspector]
    public bool shuffling = false;

    [HideInInspector]
    public bool isLucky = false;

    protected TrailRenderer trail = null;

    [HideInInspector]
    public Vector3 savedSpeed;
    [HideInInspector]
    public Vector3 savedAngularSpeed;

    [HideInInspector]
    public Vector3 defaultScale;
    [HideInInspector]
    public Sequence scaleSequence = null;

    void Awake()
    {
        
        // Taken in Awake, before any scale tween, so it holds the scale the cube was spawned with.
        defaultScale = this.gameObject.transform.localScale;
        rb = this.gameObject.GetComponent<Rigidbody>();
        texts = GetComponentInChildren<TextsPrefab>();
        // The label shows the value number has at Awake; a later change to number does not update
        // it here.
        texts?.SetNumber(number);
        trail = GetComponent<TrailRenderer>();
    }

    // Start is called before the first frame update
    void Start()
    {
       
    }

    void Update() {
        CheckSpeed();
    }

    void CheckSpeed() {
        // Only a cube that is resting under physics gets damped: a backward z speed below -0.2 is
        // halved each frame, so -1.0 falls to -0.5, then -0.25, then -0.125, which is left alone.
        if (!moving && !flying && !justFired) {
            if (rb.velocity.z < -0.2) {
                Vector3 newVelocity = rb.velocity;
                newVelocity.z *= 0.5f;
                rb.velocity = newVelocity;
            }
        }
    }

    public void OnFire() {
        trail.enabled = true;
        justFired = true;
        // For 0.5 s after a shot, justFired turns off speed damping and lose-zone reports.
        Invoke("FinishJustFired", 0.5f);

    }

    void FinishJustFired() {
        justFired = false;
    }

    public void StartInvulnerability() {
        justCreated = true;
        // justCreated blocks merging for 0.3 s. After that, LateCollisionCheck catches equal cubes
        // that were already touching, because their contact has begun and OnCollisionEnter will
        // not fire for it again.
        Invoke("FinishInvulnerability", 0.3f);
    }


    void FinishInvulnerability() {
        justCreated = false;

        LateCollisionCheck();
    }

    void LateCollisionCheck() {
        // The half extents of 0.5 give a 1-unit box at the cube's pose; the cube's own collider is
        // skipped.
        Collider[] hitColliders = Physics.OverlapBox(transform.position, Vector3.one*0.5f, transform.rotation);
        for (int i = 0; i < hitColliders.Length; i++) {
            if (hitColliders[i].gameObject == gameObject) continue;

           if (hitColliders[i].TryGetComponent(out CubePrefab other)) {
                if (other.number == number && !other.flying && !other.moving && !other.justCreated && !other.shuffling) {
                    levelController?.CollapseCubes(this, other);
                }
            }
        }
    }

    public void FreezeCube(float duration = 0.1f) {
        // The velocities are saved before the body turns kinematic and restored when the timer
        // ends, so the cube carries on with its motion after the default 0.1 s pause.
        SaveSpeed();
        rb.isKinematic = true;
        Invoke("UnfreezeCube", duration);
    }

    void UnfreezeCube() {
        rb.isKinematic = false;
        RestoreSpeed();
    }

    public void StartShuffling(float timeout) {
        shuffling = true;
        Invoke("FinishShuffling", timeout);
    }

    void FinishShuffling() {
        shuffling = false;
    }

    private void OnTriggerEnter(Collider other) {
        CheckLoseZone(other);
        CheckCoin(other);
    }

    private void OnTriggerStay(Collider other)
    {
        // Stay repeats the check, so a cube that entered the zone while moving, flying or just
        // fired is reported once those flags clear. Coins are only checked on Enter.
        CheckLoseZone(other);
    }

    void CheckCoin(Collider other) {
        if (other.gameObject.CompareTag("coin")) {
            CoinPrefab coin = other.gameObject.GetComponent<CoinPrefab>();
            if (levelController != null && coin != null) {
                levelController.ClearCoin(coin);
            }
        }
    }

    void CheckLoseZone(Collider other) {
        if (other.gameObject.CompareTag("lose"))
        {
            if (!moving && !flying && !justFired)
            {
                if (levelController != null)
                {
                    levelController.OnCubeInLoseZone(this);
                }
            }
        }
    }

    public void EnableTrail() {
        trail.enabled = true;
    }

    void OnCollisionEnter(Collision collision) {
        if (moving) {
            return;
        }

        bool mergeEffect = false;

        // A flying cube that lands gets its gravity back and counts as a hit for feedback, unless
        // the same contact merges.
        if (flying)
        {
            rb.useGravity = true;
            flying = false;
            mergeEffect = true;
        }
        trail.enabled = false;
        if (collision.gameObject.CompareTag("cube"))
        {
            CubePrefab other = collision.gameObject.GetComponent<CubePrefab>();
            // Both cubes must be settled and equal. This cube's flying flag was already cleared
            // above, so a thrown cube can merge on its first contact.
            if (other.number == number && !other.flying && !other.moving && !other.justCreated && !other.shuffling && !moving && !justCreated && !shuffling)
            {

                levelController?.CollapseCubes(this, other);
                // A merge replaces the collision haptic and sound.
                mergeEffect = false;
            }
        }

        if (mergeEffect) {
            TapticsManagerCustom.Medium();
            GameController.instance.events.playSound.Invoke("SOUND_CUBE_COLLIDE");
        }
        
    }


    public void Clear()
    {
        // The clearing flag makes repeat calls do nothing and also makes CanBeTarget return false.
        if (clearing) return;

        CancelInvoke("FinishInvulnerability");
        CancelInvoke("FinishJustFired");
        CancelInvoke("FinishShuffling");

        clearing = true;
        // A flag reset that has already been queued can no longer reach the controller, because
        // LateCollisionCheck uses a null-conditional call.
        levelController = null;
        gameObject.SetActive(false);
        
    }

    /// <summary>
    /// Only flying, clearing, moving and shuffling exclude a cube; justCreated and justFired do
    /// not.
    /// </summary>
    public bool CanBeTarget() {
        if (flying) {
            return false;
        }

        if (clearing) {
            return false;
        }

        if (moving) {
            return false;
        }

        if (shuffling) {
            return false;
        }

        return true;
    }

    public void SaveSpeed() {
        savedSpeed = rb.velocity;
        savedAngularSpeed = rb.angularVelocity;
    }

    public void RestoreSpeed() {
        rb.velocity = savedSpeed;
        rb.angularVelocity = savedAngularSpeed;
    }

    void OnDestroy() {
        // The sequence is killed so its tween does not keep acting on a destroyed object.
        scaleSequence?.Kill();
    }
}
