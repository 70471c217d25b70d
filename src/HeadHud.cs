/*
 * Puts name and status UI above an actor and spawns floating texts for it. HudSet stores the
 * actor, name and level, then builds the UI in HudInit, retrying every 0.2 s while the HUD root
 * does not yet exist. In town it adds a town HUD under the floating text; in other modes it also
 * creates a center text and an in-game HUD with an HP bar. Later calls such as SetText, SetHpValue
 * and SetHPBarActive do nothing until the pieces they need exist, and DeleteHud destroys the
 * created objects.
 */
using ZenriMex;
using UnityEngine;

public class HeadHud : MonoBehaviour
{
    public Transform TargetPos;

    // Center Hud
    public Transform CenterHudPos;

    private static Color m_PurpleColor = new Color(1f, 0f, 1f);

    private Actor m_targetActor;

    private HUDText m_hudText;

    private UIFollowTarget m_follow;

    private HUDText m_CenterHudText;

    private UIFollowTarget m_CenterFollow;

    private InTownHud m_townHud;

    private InGameHud m_gameHud;

    /// <summary>
    /// Kept so that HudInit, which may run later through InvokeRepeating, can pass them on to the
    /// HUD.
    /// </summary>
    private string name;

    private int lv;

    /// <summary>
    /// Stays null until HudInit or SetScenarioHud has created the text object.
    /// </summary>
    public GameObject Hud
    {
        get
        {
            return (m_hudText != null) ? m_hudText.gameObject : null;
        }
    }

    public Transform HudFollow
    {
        get
        {
            return m_follow.target;
        }
    }

    public static Color purple
    {
        get
        {
            return m_PurpleColor;
        }
    }

    public int fontSize
    {
        get
        {
            return (m_hudText != null) ? m_hudText.fontSize : 0;
        }

        set
        {
            if (m_hudText != null)
            {
                m_hudText.fontSize = value;
            }
        }
    }

    public bool IsVisible
    {
        get
        {
            if (m_follow == null)
            {
                return false;
            }

            return m_follow.IsVisible;
        }
    }

    /// <summary>
    /// Returns early if the root is missing, which leaves the retry scheduled, or if the HUD is
    /// already built, so repeated calls don't duplicate it. The CancelInvoke at the end stops the
    /// repeating retry once the build succeeds.
    /// </summary>
    private void HudInit()
    {
        if (HUDRoot.go == null)
        {
            return;
        }

        if (m_hudText != null)
        {
            return;
        }

        // The floating text is a child of the shared HUD root, not of this actor, and tracks
        // TargetPos through UIFollowTarget.
        m_hudText = NGUITools.AddChild(HUDRoot.go, UIStateMachine.StaticUIMachine.UIHudText.gameObject).GetComponent<HUDText>();
        m_follow = m_hudText.gameObject.AddComponent<UIFollowTarget>();
        m_follow.target = this.TargetPos;
        m_follow.ActorTatget = m_targetActor;

        switch (ZenriMexMgr.ModeID)
        {
            case ClientMode.InTown:
                InTownHud townHUD = UIStateMachine.StaticUIMachine.TownHUD;
                m_townHud = NGUITools.AddChild(m_hudText.gameObject, townHUD.gameObject).GetComponent<InTownHud>();
                m_townHud.HudSet(m_targetActor, name, lv);
                break;
            default:
                // Outside town, a second text object follows CenterHudPos for centered messages.
                m_CenterHudText = NGUITools.AddChild(HUDRoot.go, UIStateMachine.StaticUIMachine.UICenterHudText.gameObject).GetComponent<HUDText>();
                m_CenterFollow = m_CenterHudText.gameObject.AddComponent<UIFollowTarget>();
                m_CenterFollow.target = this.CenterHudPos;
                m_CenterFollow.ActorTatget = m_targetActor;

                InGameHud gameHUD = UIStateMachine.StaticUIMachine.GameHUD;
                m_gameHud = NGUITools.AddChild(m_hudText.gameObject, gameHUD.gameObject).GetComponent<InGameHud>();
                m_gameHud.HUDSet(m_targetActor, name, lv);
                break;
        }

        CancelInvoke("HudInit");
    }

    public void HudUpdate(Actor actor)
    {
        switch (ZenriMexMgr.ModeID)
        {
            case ClientMode.InTown:
                m_townHud.HudSet(actor, string.Empty, 0);
                break;
        }
    }

    public void HudSet(Actor actor, string name, int lv)
    {
        if (actor == null)
        {
            return;
        }

        m_targetActor = actor;
        this.name = name;
        this.lv = lv;

        if (HUDRoot.go == null)
        {
            // The root is not ready yet, so HudInit first runs after 0.1 s and then every 0.2 s
            // until it cancels itself.
            InvokeRepeating("HudInit", 0.1f, 0.2f);
        }
        else
        {
            HudInit();
        }
    }

    public void SetText(string str, Color color, int fontSize = 0)
    {
        if (m_hudText == null)
        {
            return;
        }

        m_hudText.Add(str, color, 0f, fontSize);
    }

    public void SetCenterText(string str, Color color, int fontSize = 0)
    {
        // Viewport coordinates run from 0 to 1 across the screen, so x = 1.2 means off the right
        // edge and nothing is shown. The check uses TargetPos, not CenterHudPos.
        Vector3 screenpos = Camera.main.WorldToViewportPoint(TargetPos.position);

        if (!(screenpos.x > 0 && screenpos.x < 1 && screenpos.y > 0 && screenpos.y < 1))
        {
            return;
        }

        if (m_CenterHudText != null)
        {
            m_CenterHudText.Add(str, color, 0f, fontSize);
        }
    }

    public void SetHpValue(float hp, float maxHP)
    {
        if (m_gameHud == null)
        {
            return;
        }

        m_gameHud.SetHPValue(hp, maxHP);
    }

    /// <summary>
    /// The town and game HUDs are children of the floating text, so destroying it removes them too.
    /// </summary>
    public void DeleteHud()
    {
        if (m_hudText != null)
        {
            Destroy(m_hudText.gameObject);
        }

        if (m_CenterHudText != null)
        {
            Destroy(m_CenterHudText.gameObject);
        }
    }

    /// <summary>
    /// Builds only the floating text and its follower, without the actor link or a town or game
    /// HUD; it returns true either way.
    /// </summary>
    public bool SetScenarioHud()
    {
        if (m_hudText == null)
        {
            m_hudText = NGUITools.AddChild(HUDRoot.go, UIStateMachine.StaticUIMachine.UIHudText.gameObject).GetComponent<HUDText>();
            m_follow = m_hudText.gameObject.AddComponent<UIFollowTarget>();
            m_follow.target = this.TargetPos;
            return true;
        }

        return true;
    }

    public void SetHPBarActive(bool active)
    {
        if (m_gameHud == null)
        {
            return;
        }

        m_gameHud.SetHPValueEnable(active);
    }
}
