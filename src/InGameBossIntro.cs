/*
 * Shows the boss intro banner. SetBossIntro fills in the name and description, anchors all child
 * widgets to the UI root once, and starts the intro clip. After the clip's length it starts a
 * coroutine that fills the two decoration sprites.
 */
using UnityEngine;
using System.Collections;

public class InGameBossIntro : MonoBehaviour
{
    public UnityEngine.Animation BossAnim;  // BossIntro

    public UILabel BossNameT;
    public UILabel BossInfoT;
    public UISprite[] BossDeco;

    UIWidget[] m_Widget;

    public bool BossIntroPlaying = true;

    public void SetBossIntro(ProtoData.MonsterProtoInfo bossInfo)
    {
        ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(bossInfo.m_SummonsNum);

        BossDeco[0].fillAmount = 0;
        BossDeco[1].fillAmount = 0;
        BossNameT.text = bossInfo.m_MonName;
        // A description of "0" counts as empty; literal backslash-n sequences in the text become
        // line breaks.
        if (bossInfo.m_MonDescST == string.Empty || bossInfo.m_MonDescST == "0")
            BossInfoT.text = string.Empty;
        else
            BossInfoT.text = bossInfo.m_MonDescST.Replace("\\n", "\n");

        if(m_Widget == null)
        {
            m_Widget = GetComponentsInChildren<UIWidget>(true);
            for (byte i = 0; i < m_Widget.Length; ++i)
                m_Widget[i].SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
        }

        NGUITools.SetActive(gameObject, true);
        BossAnim.PlayQueued(BossAnim.clip.name, QueueMode.PlayNow);
        Invoke("DecoPlaying", BossAnim[BossAnim.clip.name].length);
    }

    void DecoPlaying()
    {
        StartCoroutine("DecoAnim");
    }

    IEnumerator DecoAnim()
    {
        while (true)   
        {
            // Fill grows by twice the frame time, so both sprites go from 0 to full in about half
            // a second of scaled time.
            if (BossDeco[0].fillAmount >= 1 && BossDeco[1].fillAmount >= 1) yield break;
            BossDeco[0].fillAmount += Time.deltaTime * 2;
            BossDeco[1].fillAmount += Time.deltaTime * 2;
            yield  return null;
        }
    }
}
