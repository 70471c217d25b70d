/*
 * Animates a UI effect from the screen position of a world object to a UI target, then awards
 * points. CreateAbsorb projects world positions through the main camera to screen and back through
 * the UI camera, then starts the first hop. The func delegate chains the stages: the ParabolicJump
 * coroutine calls NextJump after the first hop, DoTargetPos after the second, and nothing after
 * the third stage. DoJumpAction overwrites the shared hop fields before each coroutine runs.
 * EndAction runs when iTween's final move completes.
 */
using System.Collections;

using UnityEngine;

public class AbsorbEffect : MonoBehaviour
{
    private delegate void MyDelegate();

    private Vector3 m_delta;
    private Vector3 m_originPos;
    private float m_actTime;
    private float m_height;
    private byte m_Point;
    private Vector3 m_targetPos;

    private static string[] m_EffGrade = { "A", "B", "C", "D" };

    private MyDelegate func;

    public void CreateAbsorb(GameObject obj, Vector3 moveBy, Vector3 targetPos, byte point)
    {
        Vector3 temp = obj.transform.position;
        m_targetPos = targetPos;
        m_Point = point;

        Vector3 newVec = Camera.main.WorldToScreenPoint(temp);
        // The 3D camera's screen point is re-projected by the UI camera so the effect starts over
        // the object; z is pinned to 1 for both ends.
        Vector3 v3InitialPos = UICamera.mainCamera.ScreenToWorldPoint(newVec);
        v3InitialPos.z = 1.0f;

        Vector3 tempPos = temp;
        tempPos.x += moveBy.x * Random.Range(1f, 2.0f);
        tempPos.z += moveBy.z * Random.Range(1f, 2.0f);

        Vector3 v3TargetPos = Camera.main.WorldToScreenPoint(tempPos);
        Vector3 newTargetPos = UICamera.mainCamera.ScreenToWorldPoint(v3TargetPos);
        newTargetPos.z = 1.0f;

        float fHeight = 0.5f;

        DoJumpAction(0.8f, v3InitialPos, newTargetPos - v3InitialPos, fHeight);
        func = NextJump;

        // The grade letter comes from point, clamped to the last entry: point 1 picks A, and 6
        // gives Min(5, 3) = 3, which is D.
        string effName = string.Format("FX_UI_AuraAbsorption_{0}", m_EffGrade[Mathf.Min(point-1, m_EffGrade.Length - 1)]);
        GameObject goEffectRes = SingletonDontD<UIDataMgr>.Instance.GetUIParticle(effName);
        NGUITools.AddChild(this.gameObject, goEffectRes);
    }

    void NextJump()
    {
        // The second hop starts where the first ended and covers half its delta, shorter and
        // lower.
        DoJumpAction(0.4f, this.transform.position, m_delta/2, 0.15f);
        func = DoTargetPos;
    }

    void DoJumpAction(float actTime, Vector3 originPos, Vector3 moveBy, float height)
    {
        m_actTime = actTime;
        m_delta = moveBy;
        m_height = height;
        m_originPos = originPos;
        this.transform.position = m_originPos;
        StartCoroutine(ParabolicJump());
    }

    IEnumerator ParabolicJump()
    {
        this.gameObject.SetActive(true);

        float ftime = 0.0f;
        float elapsed = 0.0f;

        while (true)
        {
            float time = Time.deltaTime;
            ftime = Mathf.Min(1, (elapsed) / Mathf.Max(m_actTime, 0.01f));

            // frac equals ftime except at 1, where it wraps to 0. 4*frac*(1-frac) peaks at 1 when
            // frac is 0.5, so the arc rises m_height above the straight path, for example 0.5
            // units in the first hop.
            float frac = (ftime * 1) % 1;
            float y = m_height * 4 * frac * (1 - frac);
            y += m_delta.y * ftime;

            float x = m_delta.x * ftime;

            Vector3 myPos = this.transform.position;
            myPos.y = m_originPos.y + y;
            myPos.x = m_originPos.x + x;

            this.transform.position = myPos;
            elapsed += time;

            yield return new WaitForEndOfFrame();
            
            // Progress, capped at 1, is compared with m_actTime itself, so the 0.8 s hop ends once
            // progress passes 0.8.
            if (ftime > m_actTime)
            {
                if (func != null)
                    func();
                break;
            }
        }
    }

    void DoTargetPos()
    {
        iTween.MoveTo(this.gameObject,
            iTween.Hash("x", m_targetPos.x, "y", m_targetPos.y, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad,
                         "oncomplete", "EndAction", "oncompletetarget", this.gameObject));
        // Clearing func means the coroutine triggers no further stage.
        func = null;
    }

    void EndAction()
    {
        GameMgr.Instance.m_PveMgr.AddPvePoint(m_Point);
        Destroy(this.gameObject);
    }
}
