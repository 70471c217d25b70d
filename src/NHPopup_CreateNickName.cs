/*
 * Nickname entry popup: the input is stripped of NGUI symbol markup, checked for empty and banned
 * names, then confirmed through a yes/no popup before the base OnOK runs. Awake hooks submit to
 * OnOK and every change to updateNickName, which keeps uiButtonOK enabled only while the stripped
 * text is non-empty.
 */
using System;
using ZenriMex;

/// <summary>
/// NHPopup_CreateNickName
///</summary>
public class NHPopup_CreateNickName : NHGUIPopup<NHPopup_CreateNickName>
{
    #region 프로퍼티
    #endregion

    #region 이벤트
    #endregion

    #region 변수
    public UIInput uiInputNickName;
    /// <summary>
    /// Static, so the last name tried, even a rejected one, stays readable after this popup closes.
    /// </summary>
    static public string saveNickName;
    #endregion

    #region 함수
    protected void Awake()
    {
        base.Awake();

        if (uiInputNickName != null) {
            NHCommonUtils.AddEventHandler(uiInputNickName.onSubmit, OnOK);
            NHCommonUtils.AddEventHandler(uiInputNickName.onChange, updateNickName);
        }
    }

    //팝업을 활성화 하고 셋팅하기 위해 만들어 놓은 함수
    private void ShowWindow()
    {
        // Limits input to 12 characters on a single line.
        uiInputNickName.characterLimit = 12;
        uiInputNickName.label.maxLineCount = 1;
        updateNickName();
    }

    public override void OnOK()
    {
        saveNickName = NGUIText.StripSymbols(uiInputNickName.value);

        if (string.IsNullOrEmpty(saveNickName)) {
            return;
        }

        // The ban check takes the name by ref and may change saveNickName.
        if (TableData<TableBanNickName, DataBanNickName>.Instance.IsBanNickName(ref saveNickName)) {
            System.Action<PopupReply> callback = delegate (PopupReply param) {
            };

            NHGUIPopup<NHPopup_Confirm>.Show(callback,
                TextLoader.Get(eCommon.ACCOUNT_CREATE_FAILDESC),
                TextLoader.Get(eCommon.ACCOUNT_CREATE_FAILTITLE));
            return;
        }

        var sb = NHCommonUtils.sb;
        // NHCommonUtils.sb is shared, so its length is reset before formatting.
        sb.Length = 0;
        sb.AppendFormat(TextLoader.Get(eCommon.ACCOUNT_CREATE_ASKDESC), saveNickName);
        NHGUIPopup<NHPopup_YesNo>.Action.Show(sb.ToString(), TextLoader.Get(eCommon.ACCOUNT_CREATE_ASKTITLE)).OnOK(() => {
            // base.OnOK is reached only after the player agrees in the yes/no popup.
            base.OnOK();
        });
    }

    public void updateNickName()
    {
        string sNickName = NGUIText.StripSymbols(uiInputNickName.value);
        uiButtonOK.isEnabled = string.IsNullOrEmpty(sNickName) == false;
    }
    #endregion
}
