/*
 * Spins the coin model endlessly, flies the coin along an arc to a target, and drops a landed coin
 * onto whatever lies below it. Jump sets isFlying until the arc ends, and Update checks for a
 * surface below every 60 frames. Clear kills the spin tween and any tween on the coin itself.
 */
using DG.Tweening;
using UnityEngine;

public class CoinPrefab : MonoBehaviour
{
    public GameObject coinModel;

    private int counter = 1;

    [HideInInspector]
    public bool isFlying = true;

    private void Awake()
    {
        if (coinModel != null) {
            coinModel.transform.DOLocalRotate(new Vector3(0, 360, 0), 1.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        }


    }

    void Start()
    {
        
    }

    public void Jump(Vector3 targetPos) {
        transform.DOJump(targetPos, 3.0f, 1, 1.0f).
            OnComplete(OnJumpComplete);
        isFlying = true;
    }

    void OnJumpComplete() {
        isFlying = false;
    }

    //Check if coin can fall
    void Update()
    {
        counter++;
        // counter reaches 60 on the 59th Update, then every 60 frames; CheckCanLand returns at
        // once while isFlying is set.
        if (counter % 60 == 0) {
            CheckCanLand();
        }
    }

    private void CheckCanLand() {
        if (isFlying) return;

        Vector3 point1 = transform.position;
        point1.y -= 0.5f;

        RaycastHit hit;
        if (Physics.SphereCast(point1, 0.4f, -1f * transform.up, out hit, 10.0f)) {
            Vector3 hitPoint = hit.point;
            // The cast starts 0.5 below the pivot, and the coin only moves when the hit lies more
            // than 0.01 below that start; its pivot then goes to the hit height.
            if (point1.y - hitPoint.y > 0.01) {
                transform.DOMoveY(hitPoint.y, 0.5f);
            }
        }
    }

    public void Clear() {
       
        if (coinModel != null) {
            coinModel.transform.DOKill();
        }
        transform.DOKill();
    }
}
