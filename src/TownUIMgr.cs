/*
 * Town UI handler. Its Start rescans the pathfinding graph and tells the server that level loading
 * has finished. The dungeon and boss buttons open their panels, and the back button deactivates
 * the dungeon panel object. The remaining click handlers do nothing.
 */
using System;
using UnityEngine;
using ZenriMex;
using ProtoData;

public class TownUIMgr : MonoBehaviour {
    
    public BossStageUI bossUI;
    public DungeonUI dungeonUI;

	// Use this for initialization
	void Start () {
        
        // 다른 씬에서 온 경우 경우
	    AstarPath.active.Scan();

        // Report to Server, Level Load Progress is End.
        ArdorServerCaller.Instance.C2S_LevelLoadEnd();
	}

    public void OnClickQusetUI()
    {
    }

    public void OnClickInvenUI()
    {
    }

    public void OnClickPartyUI()
    {
    }

    public void OnClickAchieveUI()
    {
    }

    public void OnClickFriendUI()
    {
    }

    public void OnClickPostUI()
    {
    }

    public void OnClickShopUI()
    {
    }

    public void OnClickChattingUI()
    {
    }

    public void OnClickDungeonUI()
    {
        dungeonUI.SetVisible(true);
    }

    public void OnClickBossUI()
    {
        bossUI.SetEnable(true);
    }

    public void OnClickBackBtn()
    {
        // Back deactivates the dungeon object directly instead of calling SetVisible(false), so
        // the panel's own hide path is not called here.
        dungeonUI.gameObject.SetActive(false);
       
    }       

    void SetVisibleDungeonUI(bool bVisible)
    {
        dungeonUI.SetVisible(bVisible);
    }
}
