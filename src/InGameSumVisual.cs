/*
 * Plays the full-screen illustration of a summon creature when its skill is used. Six slots hold
 * summon ids: five come from InitSumVisual(int[]) and a friend's goes in slot 5, and each slot
 * gets its illustration BoneAnimation created hidden. InitSumVisual() must run before playback
 * because it caches the game UI and the skill panel. Starting dims the UI, slows game time and
 * plays the intro, then a coroutine plays the loop and restores time scale. Ending reverses the
 * intro or plays the out clip, then Cancel fades and hides the illustration, closes the cinema bar
 * and resets the camera actor.
 */
using ProtoData;
using UnityEngine;
using System.Collections;
using SmoothMoves;

// 인게임시 소환석스킬 모션 관련.
public class InGameSumVisual : MonoBehaviour
{
    // 소환석 케릭터
    int[] m_nSummonOIDs = new int[6] { 0, 0, 0, 0, 0, 0 };
    int m_nFSummonOIDs = 0;

    // Animation
    BoneAnimation[] m_boneSumAnim = new BoneAnimation[6];

    GameUI m_GameUI;
    Container_InGame m_contaInGame;
    InGameSummonSkill m_summonSkill;
    /// <summary>
    /// Slot index of the illustration now playing and the skill id shown with it; EndSMAnimPlay and
    /// Cancel rely on these.
    /// </summary>
    int m_nidx;
    int m_nSkillIdx;
    AnimationStateSM m_smIntro;
    AnimationStateSM m_smLoop;
    AnimationStateSM m_smOut;

    Texture m_texMain;
    Material m_matTex;

    /// <summary>
    /// 시네마스콥바
    /// </summary>
    public GameObject m_CinemaBar;

    void OnDestroy()
    {
        m_GameUI = null;
    }

    /// <summary>
    /// Copies only the first five ids; slot 5 is filled by InitSumVisualForFriend.
    /// </summary>
    public void InitSumVisual(int[] OIDs)
    {
        for (byte i = 0; i < 5; ++i)
            m_nSummonOIDs[i] = OIDs[i];

        InitSumVisual();
    }

    /// <summary>
    /// Loads the friend's illustration into slot 5 but does not cache the game UI, so
    /// InitSumVisual() is still needed.
    /// </summary>
    public void InitSumVisualForFriend(int FriendSummonsID)
    {
        m_nSummonOIDs[5] = FriendSummonsID;
        int nIllus = SummonsProto.GetSummonsInfo(FriendSummonsID).File5;
        BoneAnimation pPrefab = SingletonDontD<UIDataMgr>.Instance.GetSummonIllustBone(nIllus);
        if (pPrefab != null)
        {
            GameObject parentObject = gameObject;
            m_boneSumAnim[5] = NGUITools.AddChild(parentObject, pPrefab.gameObject).GetComponent<BoneAnimation>();
            m_boneSumAnim[5].transform.localPosition = UIStateMachine.StaticUIMachine.GameUI.BoneAnchorPos.localPosition;
            m_boneSumAnim[5].gameObject.SetActive(false);
        }
        else
            m_boneSumAnim[5] = null;
    }

    public void InitSumVisual()
    {
        m_GameUI = UIStateMachine.StaticUIMachine.GameUI;
        m_contaInGame = m_GameUI.GetComponent<Container_InGame>();
        
        m_summonSkill = m_GameUI.GetComponentInChildren<InGameSummonSkill>();

        GameObject parentObject = gameObject;
        // Slots without a summons table entry or an illustration prefab stay null and are skipped
        // at playback.
        for (byte i = 0; i < 5; ++i)
        {
            SummonsProtoInfo info = SummonsProto.GetSummonsInfo(m_nSummonOIDs[i]);
            if (info == null) { m_boneSumAnim[i] = null; continue; }

            int nIllus = info.File5;
            BoneAnimation pPrefab = SingletonDontD<UIDataMgr>.Instance.GetSummonIllustBone(nIllus);
            if (pPrefab != null)
            {
                m_boneSumAnim[i] = NGUITools.AddChild(parentObject, pPrefab.gameObject).GetComponent<BoneAnimation>();
                m_boneSumAnim[i].transform.localPosition = UIStateMachine.StaticUIMachine.GameUI.BoneAnchorPos.localPosition;
                m_boneSumAnim[i].gameObject.SetActive(false);
            }
            else
                m_boneSumAnim[i] = null;
        }
    }

    public void SumVisualPlay(bool playing, int idx, int skillID)
    {
        if (playing)
            StartSMAnimPlay(idx, skillID);
        else
            EndSMAnimPlay();
    }

    /// <summary>
    /// idx is a summon id, not a slot: it is matched against m_nSummonOIDs to find the slot. That
    /// slot's skill panel entry stays at full alpha while the others drop to 0.2.
    /// </summary>
    private void StartSMAnimPlay(int idx, int skillID)
    {
        if (idx <= 0) return;
        BoneAnimation boneAnim = null;

        if (m_GameUI.CamText != null)
            m_GameUI.CamText.InGameSkillNm(idx, skillID, true);
        UIStateMachine.StaticUIMachine.GameUI.WidgetAlphaVaue(0.2f);
        m_summonSkill.widget.alpha = 1.0f;

        for (byte i = 0; i < m_summonSkill.skillInfos.Length; ++i)
        {
            m_summonSkill.skillInfos[i].widget.alpha = 0.2f;

            if (idx == m_nSummonOIDs[i])
            {
                m_nidx = i; m_nSkillIdx = skillID;
                boneAnim = m_boneSumAnim[m_nidx];
                if (boneAnim == null) return;
                m_summonSkill.skillInfos[i].widget.alpha = 1.0f;
            }
        }

        boneAnim.mMeshColor = UnityEngine.Color.white;
        boneAnim.gameObject.SetActive(true);
        for(byte i = 0; i < boneAnim.renderer.materials.Length; ++i)
        {
            if(boneAnim.renderer.materials[i].name.Contains("sum_bg"))
                boneAnim.renderer.materials[i].SetColor("_TintColor", UnityEngine.Color.white);
        }
        // Clip names are tried in lower case first, then capitalised.
        m_smIntro = boneAnim["intro"]; if (m_smIntro == null) m_smIntro = boneAnim["Intro"];
        m_smLoop = boneAnim["loop"]; if (m_smLoop == null) m_smLoop = boneAnim["Loop"];
        m_smOut = boneAnim["out"]; if (m_smOut == null) m_smOut = boneAnim["Out"];

        // Time scale becomes 1 divided by the intro length plus the loop length, with a missing
        // clip counting as 1; an intro of 0.5 and a loop of 1.5 give a time scale of 0.5.
        float nnnn = 1f;
        float nn = (m_smIntro == null) ? (1.0f) : (m_smIntro.length);
        float mm = (m_smLoop == null) ? (1.0f) : (m_smLoop.length);
        Time.timeScale = nnnn / (nn + mm);
        ActiveAnimation ani = ActiveAnimation.Play(boneAnim.animation, m_smIntro.name, AnimationOrTween.Direction.Forward);
        EventDelegate.Set(ani.onFinished, LoopFunc);

        NGUITools.SetActive(m_CinemaBar, true);
    }

    /// <summary>
    /// For each renderer under go, inactive ones included, sets the named shader on every non-null
    /// material when Shader.Find locates it. The material objects themselves change, so other
    /// renderers that share them change too.
    /// </summary>
    public void _refresh_shader(GameObject go, string shaderName)
    {
        Renderer[] renders = go.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renders.Length; i++)
        {
            Material[] mats = renders[i].sharedMaterials;
            if (mats == null) continue;
            for (int j = 0; j < mats.Length; j++)
            {
                if (mats[j] == null || mats[j].shader == null) continue;
                Shader sd = Shader.Find(shaderName);
                if (sd != null)
                    renders[i].sharedMaterials[j].shader = sd;
            }
        }
    }

    private void LoopFunc()
    {
        StartCoroutine("VisualLoopPlay");
    }

    /// <summary>
    /// Waits the loop clip's length in real time, measured with realtimeSinceStartup because time
    /// scale is reduced, then restores normal time; EndSMAnimPlay stops this coroutine by name.
    /// </summary>
    IEnumerator VisualLoopPlay()
    {
        BoneAnimation boneAnim = m_boneSumAnim[m_nidx];
        if (boneAnim == null) yield break;

        ActiveAnimation ani = ActiveAnimation.Play(boneAnim.animation, m_smLoop.name, AnimationOrTween.Direction.Forward);

        float loopT = m_smLoop.length;
        float passT = 0.0f;
        float lastT = Time.realtimeSinceStartup;
        float currentT = 0.0f;
        float deltT = 0.0f;
        while (true)
        {
            if (loopT <= passT) break;
            currentT = Time.realtimeSinceStartup;
            deltT = currentT - lastT;
            lastT = currentT;
            passT += deltT;
            yield return null;
        }

        Time.timeScale = 1;
    }

    /// <summary>
    /// Restores UI alpha and time scale first. If the intro is still playing it is played
    /// backwards, otherwise the out clip plays forward, and that clip's length becomes the fade
    /// duration passed to Cancel; with no intro clip the duration stays 0.
    /// </summary>
    public void EndSMAnimPlay()
    {
        if (m_nidx <= -1)return;
        float loopT = 0.0f;

        if (m_GameUI.CamText != null)
        {
            m_GameUI.CamText.InGameSkillNm(m_nidx, m_nSkillIdx, false);
            m_GameUI.CamText.InGameSysMsg(string.Empty, false);
        }
        UIStateMachine.StaticUIMachine.GameUI.WidgetAlphaVaue(1.0f);
        m_summonSkill.widget.alpha = 1.0f;

        for(byte i = 0; i < m_nSummonOIDs.Length; ++i)
        {
            m_summonSkill.skillInfos[i].widget.alpha = 1.0f;
        }
        
        Time.timeScale = 1;

        StopCoroutine("VisualLoopPlay");
        BoneAnimation boneAnim = m_boneSumAnim[m_nidx];    if(boneAnim == null) return;
        if(m_smIntro != null)
        {
            if (boneAnim.IsPlaying(m_smIntro.name))
            {
                ActiveAnimation ani = ActiveAnimation.Play(boneAnim.animation, m_smIntro.name, AnimationOrTween.Direction.Reverse);
                loopT = boneAnim[m_smIntro.name].length;
            }
            else
            {
                ActiveAnimation ani = ActiveAnimation.Play(boneAnim.animation, m_smOut.name, AnimationOrTween.Direction.Forward);
                loopT = boneAnim[m_smOut.name].length;
            }
        }
        
        // Stopping any running Cancel first means a repeated end call restarts the fade rather
        // than running two at once.
        StopCoroutine("Cancel");
        StartCoroutine("Cancel", loopT);
    }

    /// <summary>
    /// Alpha is 1 - 2 * elapsed, so the mesh is fully transparent after half a second even if the
    /// clip runs longer; the loop ends once elapsed exceeds the clip length.
    /// </summary>
    IEnumerator Cancel(float _loopT)
    {
        if (m_nidx == -1) yield break;
        BoneAnimation boneAnim = m_boneSumAnim[m_nidx];
        float loopT = _loopT;
        float passT = 0.0f;

        while (true)
        {
            if (passT > loopT) break;
            passT += Time.deltaTime;
            boneAnim.mMeshColor = new Color(1, 1, 1, 1 - passT * 2);
            yield return null;
        }

        boneAnim.gameObject.SetActive(false);

        NGUITools.SetActive(m_CinemaBar, false);

        SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.None);
    }
}
