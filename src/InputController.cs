/*
 * Each frame while active, forwards every moving touch's delta to GameController.ProcessInputMove
 * and calls ProcessInputFire for every touch that ends, so several touches can trigger several
 * calls in one frame.
 */
using UnityEngine;
using DG.Tweening;

public class InputController : MonoBehaviour
{
    /// <summary>
    /// Starts false, so no touch reaches GameController until something sets it.
    /// </summary>
    public bool active = false;

    // Update is called once per frame
    void Update()
    {
        if (!active)
        {
            return;
        }

        if (Input.touchCount == 0)
        {
            return;
        }

        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);

            TouchPhase phase = touch.phase;
            if (phase == TouchPhase.Moved)
            {
                GameController.instance.ProcessInputMove(touch.deltaPosition);
            }
            else if (phase == TouchPhase.Ended)
            {
                GameController.instance.ProcessInputFire();
            }
        }
    }
}
