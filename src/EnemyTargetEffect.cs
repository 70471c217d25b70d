/*
 * Shows a single target marker on the ADObject of whichever EnemyTargetEffect attached last,
 * borrowing the marker from EffectPool and returning it on detach.
 */
using UnityEngine;
using ZenriMex;

public class EnemyTargetEffect : MonoBehaviour
{
    public GameObject targetEffectPrefab;
    /// <summary>
    /// Static, so all instances share one marker; attaching on one removes it from the previous
    /// target.
    /// </summary>
    private static GameObject Effect = null;
    private ADObject ADO;

    public void AttachTargetEffect()
    {
        if (Effect != null)  // 계속 호출되어 이펙트 의 수가 증가되므로 using Effect 에있는 덕분에 잘됨.
        {
            DettachTargetEffect();
        }

        if (Effect == null)
        {
            ADO = GetComponent<ADObject>();

            if (ADO)
            {
                Effect = EffectPool.Create(targetEffectPrefab, ADO.transform.position, ADO.transform.rotation);
                Effect.transform.parent = ADO.transform;
                Effect.transform.localPosition = Vector3.zero;
            }
        }
    }
    public void DettachTargetEffect()
    {
        EffectPool.Restore(Effect, 0f);
        Effect = null;
    }
}
