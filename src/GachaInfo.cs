/*
 * Holds gacha result widgets and routes the back button's click to GoStore, whose body is empty.
 */
using UnityEngine;

public class GachaInfo : MonoBehaviour {
   public UISprite illust;

    public UISprite rank;
    public UILabel nameLabel;
    public UIButton backBtn;
    
   private void  Start() {
      EventDelegate.Set(backBtn.onClick, GoStore);
   }
   
   
   private void  GoStore() {

   }
}
