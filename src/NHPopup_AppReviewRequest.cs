/*
 * A review-request popup with three buttons; each one reports its choice to the user's
 * review-request event, then closes the popup.
 */
using UnityEngine;
using ZenriMex;

public class NHPopup_AppReviewRequest :  NHGUIPopup<NHPopup_AppReviewRequest>
{       
    public UIButton uiBtnOK = null;
    public UIButton uiBtnLater = null;
    public UIButton uiBtnCancel = null;

    protected void Awake()
    {
        base.Awake();       

        if (null != uiBtnOK) { EventDelegate.Add(uiBtnOK.onClick, OnOK); }
        if(null != uiBtnLater) { EventDelegate.Add(uiBtnLater.onClick, OnLaterFunc); }
        if(null !=uiBtnCancel){ EventDelegate.Add(uiBtnCancel.onClick, OnCancel); }
    }

    public override void OnOK()
    {
        ArdorServer.MyUser.evnetList.applicationReviewRequest.GoToReview();

        base.OnOK();
    }

    public override void OnCancel()
    {
        ArdorServer.MyUser.evnetList.applicationReviewRequest.NoWork();

        base.OnCancel();
    }

    /// <summary>
    /// base.OnOK is called rather than OnOK, so closing with an OK reply does not also run this
    /// class's GoToReview.
    /// </summary>
    private void OnLaterFunc()
    {
        ArdorServer.MyUser.evnetList.applicationReviewRequest.LaterOneWeek();

        base.OnOK();
    }
}
