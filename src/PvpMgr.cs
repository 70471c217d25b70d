/*
 * Runs one PVP match scene as a singleton. Characters register into red and blue team lists as
 * they spawn, and Update moves through four phases: a one-second settling delay, a wait for six
 * characters, the fight, and the end once either team list is empty. At the end it waits three
 * seconds, then resends the result to the server every second until StopSendPVPResult is called,
 * while ResultShow compares ranking, score and points against the snapshot taken in Start. Every
 * frame the camera is framed on the two farthest-apart characters. Projectile pools are built one
 * frame after Start and load their prefabs lazily.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ZenriMex;

public class PvpMgr : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before Awake and after
    /// destruction.
    /// </summary>
    private static PvpMgr m_Instance;

    // 配置
    [HideInInspector] public GameObjectPool<ProjectileSkill> projectileSkillPool;
    /// <summary>
    /// Like projectileSkillPool above, these pools stay null until SetProjectilePool runs, one
    /// frame after Start.
    /// </summary>
    [HideInInspector] public GameObjectPool<ProjectileInduce> projectileInducePool;
    [HideInInspector] public GameObjectPool<ProjectileDelayInduce> projectileDelayInducePool;
    [HideInInspector] public GameObjectPool<ProjectilePass> projectilePassPool;
    [HideInInspector] public GameObjectPool<ProjectileArc> projectileArcPool;

    /// <summary>
    /// m_bFirst triggers one-time setup on the first Update; m_bStart false means waiting for
    /// characters, true means settling or fighting; m_bEnd true disables the win check; m_bWin is
    /// true when the red team was emptied.
    /// </summary>
    bool m_bFirst = true;
    bool m_bStart = false;
    bool m_bEnd = false;
    bool m_bWin;

    /// <summary>
    /// Old values are captured in Start before the match and New values in ResultShow, so the UI
    /// can show the change.
    /// </summary>
    string m_OldRanking;
    string m_NewRanking;
    string m_OldScore;
    string m_NewScore;
    int m_OldPoint;
    int m_NewPoint;

    // SendPVPGameResult
    System.Collections.IEnumerator m_SendPVPResultCorutine = null;

    [HideInInspector] public PvpCamera m_Camera;                    // Pvp 카메라
    /// <summary>
    /// Blue is the player's own team (GetPlayer maps bMyTeam to it) and red the opponents;
    /// m_AllList holds both and drives camera framing and StopFight, so add and remove must keep
    /// all three lists in step.
    /// </summary>
    private List<CharacterControl> m_RedTeamList = new List<CharacterControl>();
    private List<CharacterControl> m_BlueTeamList = new List<CharacterControl>();
    private List<CharacterControl> m_AllList = new List<CharacterControl>();

    public static PvpMgr Instance
    {
        get { return m_Instance; }
    }

    /// <summary>
    /// True during the one-second settling window and during the fight, false while waiting for all
    /// six characters.
    /// </summary>
    public bool IsStartPvp
    {
        get { return m_bStart; }
    }
    private void Awake()
    {
        m_Instance = this;
        m_bStart = false;
        m_bEnd = false;
        // Camera.main must carry a PvpCamera, since framing and targeting all go through m_Camera.
        m_Camera = Camera.main.GetComponent<PvpCamera>();
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(SetProjectilePool());

        // Snapshot of ranking, score and points before the match; ResultShow diffs the points
        // against the later values.
        m_OldRanking = ZenriMexMgr.MyUser.pvpInfo.Ranking.ToString();
        m_OldScore = ZenriMexMgr.MyUser.pvpInfo.score.ToString();
        m_OldPoint = ZenriMexMgr.MyUser.FPoint;
    }

    // Update is called once per frame
    void Update()
    {
        // First frame only: m_bStart true with m_bEnd true keeps Update in the fight branch with
        // the win check off, so team lists that are still empty cannot end the match; Delay clears
        // m_bStart one second later to begin waiting for players.
        if( m_bFirst )
        {
            m_bFirst = false;
            m_bStart = true;
            m_bEnd = true;

            StartCoroutine( "Delay" );
        }

        if (!m_bStart)
        {
            // Only the combined total is checked, so any six registered characters across both
            // teams start the fight.
            int count = 0;
            count += m_RedTeamList.Count;
            count += m_BlueTeamList.Count;

            // 모든 캐릭터가 배치됨
            if (count == 6)
            {
                // Every character gets StopAI(false) once, as the fight begins; StopFight uses
                // StopAI(true) instead.
                for (int i = 0; i < m_BlueTeamList.Count; i++)
                {
                    m_BlueTeamList[i].ai.StopAI(false);
                }

                for (int i = 0; i < m_RedTeamList.Count; i++)
                {
                    m_RedTeamList[i].ai.StopAI(false);
                }

                m_bStart = true;
                m_bEnd = false;

                // Index 0 of each list is the first character registered for that team, and its
                // name labels that side in the UI.
                UIStateMachine.StaticUIMachine.GameUI_PVP.SetPvpUI( m_BlueTeamList[0].chaName, m_RedTeamList[0].chaName );
            }
        }
        else
        {
            // Camera framing runs every frame from the first frame on, including after the match
            // ends.
            ChangeCameraSetting();
            if (!m_bEnd)
            {
                int redCount = m_RedTeamList.Count;
                int blueCount = m_BlueTeamList.Count;

                // The match ends when RemovePlayerList empties either team; red empty means blue
                // wins, e.g. red 0 and blue 2 sets m_bWin true.
                if (redCount == 0 || blueCount == 0)
                {
                    m_bEnd = true;

                    if( redCount == 0 )
                    {
                        m_bWin = true;
                    }
                    else
                    {
                        m_bWin = false;
                    }

                    if( OptionMgr.OptionVibrator )
                    {
                        Handheld.Vibrate();
                    }

                    // m_bEnd stays true from here, so this branch and DelayResult run once per
                    // match.
                    StartCoroutine("DelayResult");
                }
            }
        }
    }

    /// <summary>
    /// Calls StopAI(true) on every registered character of both teams.
    /// </summary>
    public void StopFight()
    {
        for( int i = 0; i < m_AllList.Count; ++i )
        {
            m_AllList[i].ai.StopAI( true );
        }
    }

    /// <summary>
    /// Finds the pair of characters farthest apart and passes their distance and midpoint to the
    /// camera. Pairs with j above i are skipped, so each pair is measured once, plus each character
    /// against itself. Example: characters at (0,0,0) and (4,0,0) give zWeight 4 and center
    /// (2,0,0); one character gives its position and 0; none leaves both zero.
    /// </summary>
    void ChangeCameraSetting()
    {
        float zWeight = 0f;
        Vector3 center = Vector3.zero;

        for( int i = 0; i < m_AllList.Count; ++i )
        {
            // Seeds center with a character position while no pair has moved it off zero, so a
            // lone character still gets a center.
            if (center == Vector3.zero)
                center = m_AllList[i].myTransform.position;

            for (int j = 0; j < m_AllList.Count; ++j)
            {
                if (i < j) continue;
                float dist = Vector3.Distance(m_AllList[i].myTransform.position, m_AllList[j].myTransform.position);
                if (dist > zWeight)
                {
                    center = (m_AllList[i].myTransform.position + m_AllList[j].myTransform.position) * 0.5f;
                    zWeight = dist;
                }
            }
        }

        m_Camera.SetMoveValue(zWeight, center);
    }

    /// <summary>
    /// Waits three seconds after the end, then starts the result send loop with the stored outcome.
    /// </summary>
    IEnumerator DelayResult()
    {
        yield return new WaitForSeconds( 3 );
        Instance.SendPVPResult( m_bWin );
    }

    /// <summary>
    /// Ends the settling window started on the first frame; from then Update waits for six
    /// characters.
    /// </summary>
    IEnumerator Delay()
    {
        yield return new WaitForSeconds(1);
        m_bStart = false;
    }

    public void ResultShow()
    {
        // Reads the post-match values and hands before/after pairs to the UI. The point gain is
        // shown as "+N" only when positive: old 100 and new 130 gives "+30", while no change or a
        // loss gives an empty string.
        GameUI_Pvp gameUI_Pvp = UIStateMachine.StaticUIMachine.GameUI_PVP;

        m_NewRanking = ZenriMexMgr.MyUser.pvpInfo.Ranking.ToString();
        m_NewScore = ZenriMexMgr.MyUser.pvpInfo.score.ToString();
        m_NewPoint = ZenriMexMgr.MyUser.FPoint;

        int upPoint = m_NewPoint - m_OldPoint;
        StringBuilder sb = new StringBuilder();

        if (upPoint > 0)
        {
            sb.AppendFormat("+{0}", upPoint.ToString());
        }
        else
        {
            sb.Length = 0;
        }

        gameUI_Pvp.ResultShow( m_OldRanking, m_NewRanking, m_OldScore, m_NewScore, sb.ToString() , m_NewPoint.ToString(), m_bWin );
    }

    public void SetCameraTarget(byte idx)
    {
        // Looks up the blue character whose PcType byte equals idx; if none matches, the camera
        // target becomes null but the camera button is still shown.
        CharacterControl target = null;

        for (int i = 0; i < m_BlueTeamList.Count; i++)
        {
            if ((byte)m_BlueTeamList[i].PcType == idx)
            {
                target = m_BlueTeamList[i];
                break;
            }
        }

        m_Camera.target = target;
        UIStateMachine.StaticUIMachine.GameUI_PVP.VisibleCameraBtn(true);
    }

    public void SetTargetInit()
    {
        // Drops the camera target, flags its disappearance to the camera and hides the camera
        // button.
        m_Camera.m_bTargetDisappear = true;
        m_Camera.target = null;
        UIStateMachine.StaticUIMachine.GameUI_PVP.VisibleCameraBtn(false);
    }

    public void SetTarget(byte idx)
    {
        // Points every blue character at the red character whose PcType equals idx, or at null if
        // none matches, and calls SetBattle on each.
        Actor target = null;

        for (int i = 0; i < m_RedTeamList.Count; i++)
        {
            if ((byte)m_RedTeamList[i].PcType == idx)
            {
                target = m_RedTeamList[i];
                break;
            }
        }

        // All blue characters share one forced target, so checking the first skips a repeated
        // SetBattle for an unchanged target; this needs at least one blue character.
        if (m_BlueTeamList[0].m_ForcedTarget == target) return;

        for (int i = 0; i < m_BlueTeamList.Count; i++)
        {
            m_BlueTeamList[i].m_ForcedTarget = target;
            m_BlueTeamList[i].ai.SetBattle();
        }
    }

    public CharacterControl GetPlayer(bool bMyTeam, byte idx)
    {
        // Returns the first member of the chosen team whose PcType byte equals idx, or null.
        List<CharacterControl> list;

        if (bMyTeam)
            list = m_BlueTeamList;
        else
            list = m_RedTeamList;

        for (int i = 0; i < list.Count; ++i)
        {
            if ((byte)list[i].PcType == idx)
                return list[i];
        }

        return null;
    }

	void OnDestroy()
	{
		// Clearing m_Instance makes Instance return null once this manager is gone.
		m_RedTeamList.Clear ();
		m_RedTeamList = null;
		m_BlueTeamList.Clear ();
		m_BlueTeamList = null;
		m_Instance = null;
	}

    public void AddPlayerList( eTeamID teamID, CharacterControl actor )
    {
        // Red goes to its list and an m_TInfo slot; any other team goes to blue and an m_UInfo
        // slot, with the last-but-one flag true only for blue. The slot is PcType minus one, e.g.
        // PcType 3 fills slot 2. The sixth registration lets Update start the fight.
        GameUI_Pvp gameUI_Pb = UIStateMachine.StaticUIMachine.GameUI_PVP;
        if (teamID == eTeamID.Red)
        {
            m_RedTeamList.Add(actor);

            byte index = (byte)actor.PcType;
            index--;
            gameUI_Pb.m_TInfo[index].SetPvpUserInfo(actor.Level.ToString(), (eCharacterKind)(byte)actor.PcType, actor.Element, false, null);
        }
        else
        {
            m_BlueTeamList.Add(actor);

            byte index = (byte)actor.PcType;
            index--;
            gameUI_Pb.m_UInfo[index].SetPvpUserInfo(actor.Level.ToString(), (eCharacterKind)(byte)actor.PcType, actor.Element, true, null);
        }

        m_AllList.Add(actor);
    }

    public void RemovePlayerList(eTeamID teamID, CharacterControl actor)
    {
        // Any team other than Red is removed from blue, matching AddPlayerList; emptying a team
        // list here is what ends the match in Update.
        if (teamID == eTeamID.Red)
        {
            m_RedTeamList.Remove(actor);
        }
        else
        {
            m_BlueTeamList.Remove(actor);
        }

        m_AllList.Remove(actor);
    }

    private System.Collections.IEnumerator SetProjectilePool()
    {
        // Pool creation waits one frame after Start.
        yield return null;

        // bundle and Prefab are captured by all five factory delegates; each delegate reassigns
        // Prefab before use, so nothing carries over between them.
        AssetBundle bundle = null;
        GameObject Prefab = null;

        // Projectile
        projectileSkillPool = new GameObjectPool<ProjectileSkill>(1, delegate
        {
            // The prefab is cached in PrefabPool on first load, from FX.assetBundle when bundles
            // are in use or from the project asset path otherwise; each call then instantiates a
            // copy and returns its component.
            Prefab = PrefabPool.instance.GetPrefab("ProjectileSkill");
            if (Prefab == null)
            {
                if (BundleDownLoader.isUseBundle)
                {
                    bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                    Prefab = bundle.Load("ProjectileSkill", typeof(GameObject)) as GameObject;
                }
                else
                {
                    Prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/ProjectileSkill.prefab", typeof(GameObject)) as GameObject;
                }
                PrefabPool.instance.AddPrefab("ProjectileSkill", Prefab);
            }

            var obj = Instantiate(Prefab) as GameObject;
            ProjectileSkill project = obj.GetComponent<ProjectileSkill>();
            // Instances start inactive, so the pool holds hidden objects until they are used.
            obj.SetActive(false);

            return project;
        });

        // Induce
        projectileInducePool = new GameObjectPool<ProjectileInduce>(1, delegate
        {
            // Same lazy load, cache and inactive instantiate as the ProjectileSkill factory, with
            // the ProjectileInduce names.
            Prefab = PrefabPool.instance.GetPrefab("ProjectileInduce");
            if (Prefab == null)
            {
                if (BundleDownLoader.isUseBundle)
                {
                    bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                    Prefab = bundle.Load("ProjectileInduce", typeof(GameObject)) as GameObject;
                }
                else
                {
                    Prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/ProjectileInduce.prefab", typeof(GameObject)) as GameObject;
                }

                PrefabPool.instance.AddPrefab("ProjectileInduce", Prefab);
            }

            var obj = Instantiate(Prefab) as GameObject;
            ProjectileInduce project = obj.GetComponent<ProjectileInduce>();
            obj.SetActive(false);

            return project;
        });

        // Delay
        projectileDelayInducePool = new GameObjectPool<ProjectileDelayInduce>(1, delegate
        {
            Prefab = PrefabPool.instance.GetPrefab("ProjectileDelayInduce");
            if (Prefab == null)
            {
                if (BundleDownLoader.isUseBundle)
                {
                    bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                    Prefab = bundle.Load("ProjectileDelayInduce", typeof(GameObject)) as GameObject;
                }
                else
                {
                    Prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/ProjectileDelayInduce.prefab", typeof(GameObject)) as GameObject;
                }

                PrefabPool.instance.AddPrefab("ProjectileDelayInduce", Prefab);
            }

            var obj = Instantiate(Prefab) as GameObject;
            ProjectileDelayInduce project = obj.GetComponent<ProjectileDelayInduce>();
            obj.SetActive(false);

            return project;
        });

        // Pass
        projectilePassPool = new GameObjectPool<ProjectilePass>(1, delegate
        {
            Prefab = PrefabPool.instance.GetPrefab("ProjectilePass");
            if (Prefab == null)
            {
                if (BundleDownLoader.isUseBundle)
                {
                    bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                    Prefab = bundle.Load("ProjectilePass", typeof(GameObject)) as GameObject;
                }
                else
                {
                    Prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/ProjectilePass.prefab", typeof(GameObject)) as GameObject;
                }

                PrefabPool.instance.AddPrefab("ProjectilePass", Prefab);
            }

            var obj = Instantiate(Prefab) as GameObject;
            ProjectilePass project = obj.GetComponent<ProjectilePass>();
            obj.SetActive(false);

            return project;
        });

        // Arc
        projectileArcPool = new GameObjectPool<ProjectileArc>(1, delegate
        {
            // Same pattern for ProjectileArc, the last of the five pools.
            Prefab = PrefabPool.instance.GetPrefab("ProjectileArc");
            if (Prefab == null)
            {
                if (BundleDownLoader.isUseBundle)
                {
                    bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                    Prefab = bundle.Load("ProjectileArc", typeof(GameObject)) as GameObject;
                }
                else
                {
                    Prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/ProjectileArc.prefab", typeof(GameObject)) as GameObject;
                }
                PrefabPool.instance.AddPrefab("ProjectileArc", Prefab);
            }

            var obj = Instantiate(Prefab) as GameObject;
            ProjectileArc project = obj.GetComponent<ProjectileArc>();
            obj.SetActive(false);

            return project;
        });
    }

    public void SendPVPResult( bool bWin )
    {
        // Starts the resend loop only if none is stored; later calls while one runs are ignored,
        // even with a different bWin.
        if( m_SendPVPResultCorutine == null )
        {
            m_SendPVPResultCorutine = DoSendPVPGameResult( bWin );
            StartCoroutine( m_SendPVPResultCorutine );
        }
    }

    public bool StopSendPVPResult()
    {
        // Stops and clears the loop so SendPVPResult can start a new one; returns false when no
        // loop was running.
        if( m_SendPVPResultCorutine != null )
        {
            StopCoroutine( m_SendPVPResultCorutine );
            m_SendPVPResultCorutine = null;

            return true;
        }

        return false;
    }

    IEnumerator DoSendPVPGameResult( bool bWin )
    {
        // Sends the result at once and then every second with no exit of its own; only
        // StopSendPVPResult or destroying this object ends it.
        while( true )
        {
            ArdorServerCaller.Instance.C2S_PVPResult( bWin );
            yield return new WaitForSeconds( 1.0f );
        }
    }
}
