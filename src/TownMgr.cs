/*
 * Drives the town screen through one state field. The main buttons open the Homun, gacha or
 * dungeon panel only from the main state, and the back button closes the current panel and returns
 * to main. Opening a panel plays tweens on the main HUD and shows the back button; going back
 * resets those tweens. It also shows the user's mana, keeps a list of player objects looked up by
 * id, and exposes itself and a shared popup statically.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;
using ProtoData;
using SmoothMoves;

public enum UIState
{
	US_Main,
	US_Homun,
    US_Quest,
	US_Dungeon,
	US_Gacha
}

public class TownMgr: MonoBehaviour 
{
	private static	TownMgr			instance;
	
	public UIState	state;
	
	// main UIbutton
	public UIButton		questBtn;
    public UIButton     homunBtn;
    public UIButton     gachaBtn;
    public UIButton     shopBtn;
    public UIButton     palaceBtn;
    public UIButton     recordBtn;
    public UIButton     communityBtn;

    public UIButton     raidBtn;
    public UIButton     specialDungeonBtn;

    public UILabel		ChatText;

	public UILabel		manaLabel;
	public UILabel		costLabel;
	public UILabel		goldLabel;
	public UILabel		cashLabel;
	public UILabel		wingLabel;
	
	// tween position
	public TweenPosition		mainRightTweenPos;
	public TweenPosition		mainBottomLeftTweenPos;
	public TweenPosition		mainBottomRightTweenPos;
	
	public HomunUI			homunUI;
	public DungeonUI		dungeonUI;
	public GachaUI			gachaUI;
	public BossStageUI		bossUI;
	
	public GameObject		Chat;
	
	public UIButton		backBtn;

    public CommonPopup commonPopup;
    /// <summary>
    /// Static copy of commonPopup, assigned in Start, so other code can reach the popup without a
    /// TownMgr reference. It is null until Start has run.
    /// </summary>
    public static CommonPopup popup;

    public List<ADObject> players;
    public float moveFactor = 0.3f;

    private System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

    public UIAtlas[]	summonBannerAtlas = new UIAtlas[5];
    public UIAtlas[]	summonIconAtlas   = new UIAtlas[2];
    public UIAtlas[]	summonIllurAtlas  = new UIAtlas[4];


    /// <summary>
    /// On first access, looks for a scene object named exactly TownMgr and caches its component.
    /// While no such object exists it returns null, and it searches again on each call.
    /// </summary>
    public static TownMgr Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = GameObject.Find("TownMgr");
                if (obj)
                {
                    instance = obj.GetComponent<TownMgr>();
                }
            }
            return instance;
        }
    }

    private void OnDestory()
    {
        summonBannerAtlas = null;
        summonIconAtlas   = null;
        summonIllurAtlas  = null;
        strBuilder = null;
        instance = null;
    }

    public void AddPlayer(uint tnoID)
    {
        // Ids with no matching object are ignored. The list is not checked, so the same object can
        // be added more than once.
        ADObject obj = ADObject.FindADObjcet(tnoID);
        if(obj)
        {
            players.Add(obj);
        }
    }

    public void RemovePlayer(ADObject obj)
    {
        if(obj)
        {
            players.Remove(obj);
        }
    }

    void Awake()
    {
        // When no client mode is set, the TownUI scene is added on top of this one.
        if(ZenriMexMgr.ModeID == ClientMode.None)
        {
            // Dev Only
            cAssetCacheManager.Instance.AdditiveSceneLoad("TownUI");

        }
    }

    // Use this for initialization
    void Start()
    {
        // SetUserStat returns early when there is no user, which leaves the mana label unchanged.
        SetUserStat();
        popup = commonPopup;
    }

    public void SetUserStat()
    {
        User user = ZenriMexMgr.MyUser;
        if (user == null) return;
        // One builder is reused, and setting Length to 0 clears the previous text. For 35 current
        // mana at a level whose maximum is 120, the label reads 35/120.
        strBuilder.Length = 0;

        strBuilder.Append(user.mana.CurMana);
        strBuilder.Append("/");
        strBuilder.Append(UserLevelProto.GetMP(user.Level));
        manaLabel.text = strBuilder.ToString();
    }

    public void OnShopClick()
    {
    }

    public void OnHomunClick()
    {
        // Panels open only from the main state, so clicks made while a panel is open do nothing.
        if (state != UIState.US_Main) return;

        SetVisibleMainUI(false);
        SetVisibleHomunUI(true);

        state = UIState.US_Homun;
    }

    public void OnGachaClick()
    {
        if (state != UIState.US_Main) return;

        SetVisibleMainUI(false);
        SetVisibleGachaUI(true);

        state = UIState.US_Gacha;
    }

    public void OnClickDungeon()
    {
        if (state != UIState.US_Main) return;

        SetVisibleMainUI(false);
       	SetVisibleDungeonUI(true);

        state = UIState.US_Dungeon;
    }

    void SetVisibleMainUI(bool bVisible)
    {
        // Showing resets all three tweens to their start values, and hiding enables them so they
        // play. The same tween objects serve both directions.
        if( true == bVisible )
        {
            mainRightTweenPos.ResetToBeginning();
            mainBottomLeftTweenPos.ResetToBeginning();
            mainBottomRightTweenPos.ResetToBeginning();
        }
        else
        {
            mainRightTweenPos.enabled = true;
            mainBottomLeftTweenPos.enabled = true;
            mainBottomRightTweenPos.enabled = true;
        }
    }

    void SetVisibleHomunUI(bool bVisible)
    {
		// Each panel toggles the back button together with itself, so the button follows the
		// panel's visibility.
		backBtn.gameObject.SetActive(bVisible);

        homunUI.SetVisible(bVisible);
    }

    void SetVisibleGachaUI(bool bVisible)
    {
		backBtn.gameObject.SetActive(bVisible);
        gachaUI.SetVisible(bVisible);
    }

    void SetVisibleDungeonUI(bool bVisible)
    {
        backBtn.gameObject.SetActive(bVisible);
       	dungeonUI.SetVisible(bVisible);
    }

    public void OnClickBackBtn()
    {
        if (state == UIState.US_Homun)
        {
            SetVisibleHomunUI(false);
        }
        else if (state == UIState.US_Gacha)
        {
            SetVisibleGachaUI(false);
        }
        else if (state == UIState.US_Dungeon)
        {
        	// The dungeon panel and back button are hidden only when no game type is set. The main
        	// HUD is still restored and the state still returns to main either way.
        	if( dungeonUI.type == GameType.GT_None )
            SetVisibleDungeonUI(false);
        }

        // This runs for every state, main included, so each back press resets the tweens and the
        // state.
        SetVisibleMainUI(true);
        state = UIState.US_Main;
    }

    public void OnClickChatBtn()
    {
        Chat.SetActive(true);
    }
    
    
    public void OnClickCancelChatBtn()
    {
        Chat.SetActive(false);
    }
    public void OnClickBossRaidBtn()
    {
        // Opens the boss panel without checking or changing state.
        bossUI.SetEnable(true);
    }
}
