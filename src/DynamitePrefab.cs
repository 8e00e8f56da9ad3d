/*
 * A cube that acts only on its first collision after being thrown: it stops flying, gives a haptic
 * pulse and asks the controller for an explosion.
 */
using UnityEngine;

public class DynamitePrefab : CubePrefab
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
        levelController?.CreateDynamiteExplosion(this);
        
    }
}
