/*
 * Tweens the from and to Euler-angle vectors with Vector3.Slerp and turns the blend into a local
 * rotation, instead of interpolating quaternions.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/360Rotation")]
public class TweenFullTotation : TweenRotation
{
    protected override void OnUpdate(float factor, bool isFinished)
    {
        cachedTransform.localRotation = Quaternion.Euler(Vector3.Slerp(from, to, factor));
    }

}
