/*
 * Runs the dungeon screen: act selection, the player's stats and deck icons, and the make-game and
 * join-game windows. Start builds one ActInfo button per unlocked act and fills the stat and deck
 * widgets, and SetVisible refreshes those widgets each time the screen opens. The type field keeps
 * the two windows from being open together. makeType, chosen by the toggles, decides how
 * OnClickAct asks the server for a game while the make window is open.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using ZenriMex;
using ProtoData;

public class DungeonUI : MonoBehaviour
{
    /// <summary>
    /// GT_None when neither window is open; GT_Make or GT_Join while the matching window is shown.
    /// </summary>
    public GameType type;
    private eGameOpenType makeType;
    public GameObject dungeonUI;
    public GameObject makeUI;                     //멀티 게임 생성하기 내 총체적인 UI
    public GameObject joinUI;

    public UILabel hpLabel;
    public UILabel atkLabel;
    public UILabel defLabel;
    public UILabel lucLabel;
    public UILabel criticalLabel;
    public UILabel magicChanceLabel;
    public UIButton BackBtn;
    public UIButton CloseJoin;                                  //같이 입장하기 내 닫기 버튼
    public UIButton CloseMake;                                  //게임 생성하기 내 닫기 버튼
    public UIButton[] actMakeBtn;                               //게임 생성하기 내 Act 버튼
    public UIButton[] actJoinBtn;                               //같이 입장하기 내 Act버튼
    public UIToggle[] deckBtn = new UIToggle[4];
    private UISprite[] deckSprite = new UISprite[4];
    public UISprite[] deckIcons;
    public GameObject actSelectGrid;
    public GameObject actSeletBtn;
    private float selectBtnGap = 259;
    private List<ActInfo> actList = new List<ActInfo>();       //보유 중인 Act 리스트
    /// <summary>
    /// Index of the last unlocked act taken from the user; Start makes actNo + 1 buttons from it.
    /// </summary>
    private short actNo;                                        //액트 넘버
    private StringBuilder strBuilder = new StringBuilder();

    void Start()
    {
        EventDelegate.Set(BackBtn.onClick, CloseInGame);
        EventDelegate.Set(CloseJoin.onClick, OnClickCancelJoinGame);
        EventDelegate.Set(CloseMake.onClick, OnClickCancelMakeGame);

        type = GameType.GT_None;

        User user = ZenriMexMgr.MyUser;

        actNo = user.ActNo;

        for (int i = 0; i < deckBtn.Length; i++)
        {
            // The Seleted child sprite is added to the toggle's activated components so it shows
            // only while the toggle is on; every toggle starts off.
            deckSprite[i] = deckBtn[i].transform.FindChild("Seleted").GetComponent<UISprite>();
            deckBtn[i].GetComponent<UIToggledComponents>().activate.Add(deckSprite[i]);

            deckBtn[i].value = false;
        }

        // For actNo 2 this makes three buttons labelled Act. 1 to Act. 3 at x 0, 259 and 518, with
        // the try label shown only on the last one.
        for (int i = 0; i < actNo + 1; i++)
        {
            GameObject mActSelet_Btn = Instantiate(actSeletBtn, Vector3.zero, Quaternion.identity) as GameObject;
            ActInfo actinfo = mActSelet_Btn.GetComponent<ActInfo>();

            // A prefab without ActInfo ends Start here, so stats, deck icons and makeType are left
            // unset.
            if (!actinfo) return;
            actList.Add(actinfo);

            actList[i].dungeonUI = this;

            actList[i].tryLabel.gameObject.SetActive(false);

            if (actNo == i)
                actList[i].tryLabel.gameObject.SetActive(true);

            // while Act information is OFF, this process is needed to set for a temporary.
            if (i % 2 == 0)
            {
                actList[i].nameLabel.text = "무지개의 숲";
                actList[i].image.spriteName = "button_dungeon_04";
            }
            else
            {
                actList[i].nameLabel.text = "지옥불의 대지";
                actList[i].image.spriteName = "button_dungeon_06";
            }

            // Reset before each label so the builder holds only this act's text.
            strBuilder.Length = 0;
            strBuilder.Append("Act. ");
            strBuilder.Append(i+1);
            actList[i].actLabel.text = strBuilder.ToString();
            actList[i].actNo = i;
            actList[i].transform.parent = actSelectGrid.transform;
            actList[i].transform.localScale = new Vector3(1, 1, 1);
            actList[i].transform.localPosition = new Vector3((selectBtnGap) * i, 0, 0);
        }

        SetStatData();
        SetDeckIcon();


        makeType = eGameOpenType.Week;
    }

    void Update()
    {

    }
    /// <summary>
    /// Refreshes stats and deck icons before showing, so changes made since Start appear; hiding
    /// does no refresh.
    /// </summary>
    public void SetVisible(bool bVisible)
    {
        if (bVisible)
        {
            SetStatData();
            SetDeckIcon();
            dungeonUI.SetActive(true);
        }
        else
        {
            dungeonUI.SetActive(false);
        }
    }
    void SetStatData()
    {
        User user = ZenriMexMgr.MyUser;

        UserStatInfo userStatInfo = user.ToCharacterStatInfo(eDeckType.PVE);
        // Refreshes actNo, but the act buttons built in Start are not rebuilt.
        actNo = user.ActNo;
        hpLabel.text = userStatInfo.m_HP.ToString();
        atkLabel.text = userStatInfo.m_ATK.ToString();
        defLabel.text = userStatInfo.m_DEF.ToString();
        lucLabel.text = userStatInfo.m_LUC.ToString();
    }
    public void SetDeckIcon()
    {
        SummonsDeck mainDeck = ZenriMexMgr.MyUser.MainDeck;
        // Reads five slots, so deckIcons needs at least five entries. FileAtlasIdx1 is one-based,
        // so a value of 1 selects summonIconAtlas[0]. An empty slot gets a fixed sprite name on
        // whatever atlas its icon already has.
        for (byte slotIdx = 0; slotIdx < 5; slotIdx++)
        {
            Summons sms = mainDeck.GetSummons(slotIdx);
            if (sms != null)
            {
                SummonsProtoInfo protoSummonsInfo = SummonsProto.GetSummonsInfo(sms.KindID);

                deckIcons[slotIdx].atlas = TownMgr.Instance.summonIconAtlas[protoSummonsInfo.FileAtlasIdx1 - 1];
                deckIcons[slotIdx].spriteName = protoSummonsInfo.File1;
            }
            else
                deckIcons[slotIdx].spriteName = "homunculus_0000_icon";
        }

        // While the screen is active, every deck toggle is switched off again.
        if (enabled && dungeonUI.activeSelf == true)
        {
            for(int i =0; i < deckBtn.Length; i ++)
            {
                deckSprite[i] = deckBtn[i].transform.FindChild("Seleted").GetComponent<UISprite>();
                if(deckBtn[i].value == true)
                {
                    deckBtn[i].value = false;
                }
            }
        }
    }
    public void OnClickMakeGame()
    {
        // Opening the make window is ignored while the join window is open; OnClickJoinGame does
        // the same in reverse.
        if (type == GameType.GT_Join)
        {
            return;
        }
        type = GameType.GT_Make;
        makeUI.SetActive(true);
    }
    public void OnClickJoinGame()
    {
        if (type == GameType.GT_Make)
        {
            return;
        }
        type = GameType.GT_Join;
        joinUI.SetActive(true);
    }
    public void OnClickCancelMakeGame()                 //게임 생성하기 내 cancel 버튼
    {
        type = GameType.GT_None;
        makeUI.SetActive(false);
    }
    public void OnClickCancelJoinGame()                 //같이 입장하기 내 cancel버튼
    {
        type = GameType.GT_None;                        //멀티 게임 선택 창 닫기
        joinUI.SetActive(false);
    }
    /// <summary>
    /// Server act numbers start at 1; a made game goes as the chosen open type with the friend's OID, anything
    /// else as Week on Normal.
    /// </summary>
    public void OnClickAct(int actNo)
    {
        // The parameter is the clicked button's index and hides the actNo field.
        DungeonMgr.Clear();
        if (type == GameType.GT_Make)
        {
            // The friend's OID is sent only from the make window. makeType stays Week unless the
            // solo toggle set ScenarioGame.
            ArdorServerCaller.Instance.C2S_CreateGame(
            (short)(actNo+1), makeType, eGameDifficultyType.Easy, ZenriMexMgr.MyUser.friendlist.playWithFriendOID, 0);
        }
        else
        {
            ArdorServerCaller.Instance.C2S_CreateGame(
                (short)(actNo+1), eGameOpenType.Week, eGameDifficultyType.Normal, 0, 0);
        }
    }

    public void OnMakeToggleMulti()
    {
        // UIToggle.current is the toggle raising this event; a deselection returns, so only the
        // newly chosen toggle sets makeType.
        if (!UIToggle.current.value)
        {
            return;
        }

        makeType = eGameOpenType.Week;
    }

    public void OnMakeToggleFriend()
    {
        if (!UIToggle.current.value)
        {
            return;
        }

        makeType = eGameOpenType.Week;
    }

    public void OnMakeToggleSolo()
    {
        if (!UIToggle.current.value)
        {
            return;
        }

        makeType = eGameOpenType.ScenarioGame;
    }

    public void CloseInGame()
    {
        // Reaches every component on this GameObject that has a GoToMain method.
        gameObject.SendMessage("GoToMain");
    }
}
