/*
 * Popup that keeps a game open type, an id and an index given to ShowWindow, along with the title
 * and description it displays, and passes them on to the party invite popup. The quick start and
 * invite buttons both hide this window and then open NHPopup_PartyInvite with the same four
 * arguments. Those arguments differ only in the boolean second element, which is true for quick
 * start and false for invite. The close button calls OnCancel.
 */
using UnityEngine;
using ZenriMex;

/// <summary>
/// 예약알림.
/// </summary>
public class NHPopup_MultiReserve : NHGUIPopup<NHPopup_MultiReserve>
{
    /// <summary>
    /// 빠른시작.
    /// </summary>
    public UIButton uiBtnPlay;

    /// <summary>
    /// 친구초대.
    /// </summary>
    public UIButton uiBtnFriend;

    /// <summary>
    /// 닫기.
    /// </summary>
    public UIButton uiBtnClose;

    /// <summary>
    /// 제목.
    /// </summary>
    public UILabel uiLblTitle;

    /// <summary>
    /// 옵션 설명.
    /// </summary>
    public UILabel uiLblDesc;

    /// <summary>
    /// These three values are set only in ShowWindow and read by both click handlers, so ShowWindow
    /// must run before either button is pressed.
    /// </summary>
    ZenriMex.eGameOpenType gameOpenType;

    int id;
    int index;
    

    protected void Awake()
    {
        base.Awake();

        if (uiBtnPlay != null)
        {
            EventDelegate.Add(uiBtnPlay.onClick, OnClickQuickStart);
        }

        if (uiBtnFriend != null)
        {
            EventDelegate.Add(uiBtnFriend.onClick, OnClickInvite);
        }

        if (uiBtnClose != null)
        {
            EventDelegate.Add(uiBtnClose.onClick, OnCancel);
        }
    }

    void OnClickInvite()
    {        
        HideWindow(null, false);

        // 파티창 열기, 초대 하기.
        NHGUIPopup<NHPopup_PartyInvite>.Show(
            new object[] {
                    gameOpenType
                    , false
                    , id
                    , index
            }
        );
    }

    void OnClickQuickStart()
    {        
        HideWindow(null, false);

        // 파티창 열기, 초대 하지 않음.
        NHGUIPopup<NHPopup_PartyInvite>.Show(
            new object[] {
                    gameOpenType
                    , true
                    , id
                    , index
            }
        );
    }

    void ShowWindow(ZenriMex.eGameOpenType gameOpenType, int id, int index, string title, string desc)
    {
        this.gameOpenType = gameOpenType;
        this.id = id;
        this.index = index;
        uiLblTitle.text = title;
        uiLblDesc.text = desc;
    }
}
