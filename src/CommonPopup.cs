/*
 * Shows one shared popup in either a one-button or a two-button layout and routes button clicks to
 * callbacks that callers assign beforehand. Each form sets the text, shows or hides the buttons
 * and positions them. The click handlers are wired the first time a form needs each button. A
 * click runs its callback once, clears it and hides the popup.
 */
using UnityEngine;

public class CommonPopup : MonoBehaviour {
   public delegate void DelegateNo();
   
   public delegate void DelegateYes();
   
   
   public GameObject popup;
   public UIButton yesBtn;
   private UILabel yesLabel;
   public UIButton noBtn;
   private UILabel noLabel;
   public UILabel textLabel;
   public CommonPopup.DelegateYes yesCallback;
   public CommonPopup.DelegateNo noCallback;
   
   public void  SingleForm( string infoText,  string btnText) {
      popup.SetActive(true);
      textLabel.text = infoText;
      yesBtn.gameObject.SetActive(false);
      noBtn.gameObject.SetActive(true);
      // A null noLabel means the handler is not wired yet, so onClick is set only on first use.
      if (noLabel == null) {
         EventDelegate.Set(noBtn.onClick, OnClickNo);
         noLabel = noBtn.GetComponentInChildren<UILabel>();
      }
      
      noLabel.text = btnText;
      // In the single form only the no button shows, placed at x 129 with its y and z kept, so
      // noCallback is the callback that fires.
      var local_3 = new Vector3(129, noBtn.transform.localPosition.y, (noBtn.transform.localPosition.z));
      noBtn.transform.localPosition = local_3;
   }
   
   public void  DualForm( string infoText,  string yesBtnText,  string noBtnText) {
      popup.SetActive(true);
      textLabel.text = infoText;
      yesBtn.gameObject.SetActive(true);
      if (yesLabel == null) {
         yesLabel = yesBtn.GetComponentInChildren<UILabel>();
         EventDelegate.Set(yesBtn.onClick, OnClickYes);
      }
      
      yesLabel.text = yesBtnText;
      noBtn.gameObject.SetActive(true);
      if (noLabel == null) {
         noLabel = noBtn.GetComponentInChildren<UILabel>();
         EventDelegate.Set(noBtn.onClick, OnClickNo);
      }
      
      noLabel.text = noBtnText;
      var local_18 = new Vector3(-110, yesBtn.transform.localPosition.y, (yesBtn.transform.localPosition.z));
      yesBtn.transform.localPosition = local_18;
      var local_19 = new Vector3(110, noBtn.transform.localPosition.y, (noBtn.transform.localPosition.z));
      noBtn.transform.localPosition = local_19;
   }
   
   public void  OnClickYes() {
       if (yesCallback != null)
       {
           yesCallback();
           // Cleared after use, so a callback must be set again before each popup that needs one.
           yesCallback = null;
       }
      popup.SetActive(false);
   }
   
   public void  OnClickNo() {
       if (noCallback != null)
       {
           noCallback();
           noCallback = null;
       }
      popup.SetActive(false);
   }
}
