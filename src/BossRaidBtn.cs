/*
 * Starts a boss raid from one of the boss stage buttons. Start looks up the boss room objects by
 * their scene names. A click sets the boss name and emblem, enables the door tweens and runs
 * BossRoomInEvent, which waits for the door and info animations before asking the server to create
 * the game. BossStageUI supplies BossID and the label text through SetBossID and SettingRaidBtn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;
using ProtoData;

public class BossRaidBtn : MonoBehaviour
{
    private int idx;
    public int BossID;
    private UILabel label;
    private UISprite sprite;

    private GameObject BossRoom;      //보스룸
    private UIScrollView bossLeftScroll;
    TweenPosition BossRoomLeftDoor, BossRoomRightDoor; //보스룸 문
    TweenPosition BossRoomInfo;                         //보스룸 내 보스 창
    UILabel bossName;                                   //보스 이름
    UISprite bossSprite;                                //보스 자리

    private void Start()
    {
        label = gameObject.GetComponentInChildren<UILabel>();
        sprite = gameObject.GetComponentInChildren<UISprite>();
        label.text = "Boss Raid";
        // These objects are found by exact name, so Start depends on LeftScrollView, BossRoomIn
        // and its Door_Left, Door_Right and BossInfo children existing under those names.
        bossLeftScroll = GameObject.Find("LeftScrollView").GetComponent<UIScrollView>();
        BossRoom = GameObject.Find("BossRoomIn");
        BossRoomLeftDoor = BossRoom.transform.FindChild("Door_Left").GetComponent<TweenPosition>();
        BossRoomRightDoor = BossRoom.transform.FindChild("Door_Right").GetComponent<TweenPosition>();
        bossName = BossRoom.transform.FindChild("BossInfo").FindChild("BossName").GetComponent<UILabel>();
        bossSprite = BossRoom.transform.FindChild("BossInfo").FindChild("BossSprite").GetComponent<UISprite>();
        BossRoomInfo = BossRoom.transform.FindChild("BossInfo").GetComponent<TweenPosition>();
    }

    public void SettingRaidBtn(int idx)                                 //BossRaidBtns에서 보스 아이디 받아옴
    {
        this.idx = idx;
        // Replaces the text Start put on the button; it must run after Start, which is where label
        // is assigned.
        label.text = (this.idx).ToString();
    }
    private void OnClick()
    {
        // BossID picks one of three names and emblems: BossID 4 gives i = 1, the second name and
        // sprite boss_emblem_boss002.
        int i = BossID % 3;
        bossLeftScroll.panel.depth = 0;
        BossRoomLeftDoor.enabled = true;
        BossRoomRightDoor.enabled = true;

        if (i == 0)
            bossName.text = "미노타우로스";
        else if (i == 1)
            bossName.text = "마녀";
        else
            bossName.text = "만들라고라";
        
        bossSprite.spriteName = bossSprite.atlas.GetSprite("boss_emblem_boss00" + (i +1)).name;
        StartCoroutine(BossRoomInEvent());
    }
    public void SetBossID(int i)
    {
        BossID = i;

    }

    IEnumerator BossRoomInEvent()
    {
        TweenPosition.Begin(BossRoomLeftDoor.gameObject, 0.7f, new Vector3(320, 0, 0));
        TweenPosition.Begin(BossRoomRightDoor.gameObject, 0.7f, new Vector3(-330, 0, 0));
        yield return new WaitForSeconds(0.7f);
        TweenPosition.Begin(BossRoomInfo.gameObject, 0.8f, Vector3.zero).method = UITweener.Method.BounceIn; ;
        yield return new WaitForSeconds(0.8f);
        // Runs 1.5 seconds after the click, after both waits; the requested game id is BossID + 1,
        // so BossID 0 asks for 1.
        ArdorServerCaller.Instance.C2S_CreateGame((short)(BossID+1), eGameOpenType.BossGame, eGameDifficultyType.Easy, 0, 0);
    }
}
