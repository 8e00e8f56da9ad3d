/*
 * A cube that, on its first collision after being thrown, passes itself and the cube it hit to the
 * controller for a joker effect.
 */
using UnityEngine;

public class JokerPrefab : CubePrefab
{
    void OnCollisionEnter(Collision collision)
    {
        if (moving)
        {
            return;
        }

        if (flying)
        {
            rb.useGravity = true;
            flying = false;
        }
        else
        {
            return;
        }

        TapticsManagerCustom.Medium();
        trail.enabled = false;

        CubePrefab cubeCollided = null;
        if (collision.gameObject.CompareTag("cube"))
        {
            cubeCollided = collision.gameObject.GetComponent<CubePrefab>();
        }

        // cubeCollided stays null when the struck object is not tagged cube, and that null is
        // passed on.
        levelController.CreateJokerEffect(this, cubeCollided);
    }
}
