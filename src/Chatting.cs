/*
 * Sends chat text from the input field to the server when the input is submitted. Start points the
 * input at its single-line child label and registers ChatInputUpdate for onSubmit.
 */
using System;
using UnityEngine;
using ZenriMex;

public class Chatting : MonoBehaviour {
   private UITextList mTextList;
   private UIInput mInput;
   private UILabel mLabel;
   
   public Chatting() {
   }
   
   private void  Start() {
      mTextList = gameObject.GetComponentInChildren<UITextList>();
      mInput = gameObject.GetComponentInChildren<UIInput>();
      mLabel = mInput.GetComponentInChildren<UILabel>();
      mInput.label = mLabel;
      mInput.label.maxLineCount = 1;
      mLabel.SetAnchor(mInput.transform);
      EventDelegate.Set(mInput.onSubmit, ChatInputUpdate);
   }
   
   private void  ChatInputUpdate() {
      if (this.mTextList != null) {
         var strText = NGUIText.StripSymbols(mInput.value);
         if (string.IsNullOrEmpty(strText) == false) {
            // The field is cleared and deselected before the length check. A line over 50
            // characters, for example one of 51, is therefore lost after the popup appears and is
            // not sent.
            mInput.value = String.Empty;
            mInput.isSelected = false;
            if (strText.Length > 50)
            {
                TownMgr.popup.SingleForm("50자 초과해서 입력할 수 없습니다.", "확인");
                return;
            }
             ArdorServerCaller.Instance.C2S_Chat(strText);
         }
      }
   }
}
