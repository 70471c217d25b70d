/*
 * Drives the health bar for one boss Actor given through BossInfoSet. UpdateFunc is a public
 * method, not a Unity message. It hides the bar when no boss is set, outside the IG_Main UI state,
 * and during the boss or dungeon intro, clear and fail camera modes. Otherwise it shows the bar,
 * shows the wave orb only in WAVE games, redraws health through HpBarUpdate and restores full
 * widget opacity.
 */
using ZenriMex;
using UnityEngine;

public class InGameBossBar : MonoBehaviour
{
    public UILabel InfoText;
    public UISlider HpSlider;
    public UISprite ForwardBoard;       // NowHp 지금 hp
    public UISprite BackBoard;          // HpBack 조금만 까

    public UISprite m_waveOrb;
    public UnityEngine.Animation m_waveAnim;

    private UIWidget m_Widget;
    /// <summary>
    /// Boss whose NowHP and HP feed the bar; cleared in OnDestroy.
    /// </summary>
    private Actor m_MomActor;
    GameObject cachedGameObject;

    public void UpdateFunc()
    {
        if (cachedGameObject == null)
            cachedGameObject = gameObject;

        if (m_MomActor == null)
        {
            if (cachedGameObject.activeSelf)
                NGUITools.SetActive(cachedGameObject, false);
            return;
        }

        if (UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.IG_Main ||
            SingletonUtil<CameraMgr>.Instance.m_eCamActor == CameraMgr.eCameraActor.BossIntro ||
            SingletonUtil<CameraMgr>.Instance.m_eCamActor == CameraMgr.eCameraActor.BossClear ||
            SingletonUtil<CameraMgr>.Instance.m_eCamActor == CameraMgr.eCameraActor.BossFail ||
            SingletonUtil<CameraMgr>.Instance.m_eCamActor == CameraMgr.eCameraActor.DungeonIntro ||
            SingletonUtil<CameraMgr>.Instance.m_eCamActor == CameraMgr.eCameraActor.DungeonClear ||
            SingletonUtil<CameraMgr>.Instance.m_eCamActor == CameraMgr.eCameraActor.DungeonFail)
        {
            if (cachedGameObject.activeSelf)
                NGUITools.SetActive(cachedGameObject, false);
        }
        else
        {
            if (!gameObject.activeSelf)
                NGUITools.SetActive(cachedGameObject, true);
            if (ZenriMexMgr.gameOpenType == eGameOpenType.WAVE)
            {
                if (m_waveOrb != null && !m_waveOrb.cachedGameObject.activeSelf)
                    NGUITools.SetActive(m_waveOrb.cachedGameObject, true);
            }
            else
            {
                if (m_waveOrb != null && m_waveOrb.cachedGameObject.activeSelf)
                    NGUITools.SetActive(m_waveOrb.cachedGameObject, false);
            }

            HpBarUpdate(m_MomActor.NowHP, m_MomActor.HP);
            WidgetAlpha();
        }
    }

    void OnDestroy()
    {
        m_MomActor = null;
    }

    public void BossInfoSet(int Level, string name, Actor MomActor)
    {
        InfoText.text = name;
        m_MomActor = MomActor;
    }

    /// <summary>
    /// Health is split into three equal bands, and each band fills the slider from 0 to 1 on its
    /// own. The colour pair shows which band is active: green over yellow, then yellow over red,
    /// then red over a transparent back. With maxHP 300, a health of 250 is in the top band at (250
    /// - 200) / 100 = 0.5. Exactly 200 drops to the middle band at (200 - 100) / 100 = 1.0, and 50
    /// gives 50 / 100 = 0.5 in red.
    /// </summary>
    public void HpBarUpdate(int nowHp, float maxHP)
    {
        if (nowHp > maxHP / 3 * 2)
        {
            ForwardBoard.color = new Color(0 / 255f, 255 / 255f, 0 / 255f);
            BackBoard.color = new Color(255 / 255f, 255 / 255f, 0 / 255f);
            HpSlider.value = (nowHp - (maxHP / 3 * 2f)) / (maxHP / 3);
        }
        else if (nowHp > maxHP / 3)
        {
            ForwardBoard.color = new Color(255 / 255f, 255 / 255f, 0 / 255f);
            BackBoard.color = new Color(255 / 255f, 0 / 255f, 0 / 255f);
            HpSlider.value = (nowHp - (maxHP / 3f)) / (maxHP / 3);
        }
        else
        {
            ForwardBoard.color = new Color(255 / 255f, 0 / 255f, 0 / 255f);
            BackBoard.color = new Color(0 / 255f, 0 / 255f, 0 / 255f, 0 / 255f);
            HpSlider.value = nowHp / (maxHP / 3f);
        }
    }

    /// <summary>
    /// Sets the bar's widget back to full opacity; the widget is looked up once and skipped if
    /// absent.
    /// </summary>
    public void WidgetAlpha()
    {
        if (m_Widget == null)
            m_Widget = GetComponent<UIWidget>();
        if (m_Widget != null)
            m_Widget.alpha = 1.0f;
    }

    public void BarWaveAnimPlay(bool bPlaying, byte step = 1)
    {
        if (m_waveAnim == null) return;
        // Builds the clip name from step, so step 2 gives "WaveVibe02"; Stop halts every clip on
        // m_waveAnim, not only that one.
        string anim = "WaveVibe0" + step;
        if (bPlaying) m_waveAnim.Play(anim);
        else m_waveAnim.Stop();
    }
}
