/*
 * Turns a press on an act button into an act selection, unless the press became a scroll drag.
 * OnPress sets bDown when the button goes down, and while it is held Update sets bScroll if the
 * parent scroll view has momentum. On release a scrolled press is swallowed; otherwise
 * DungeonUI.OnClickAct receives actNo. A UIDragScrollView must sit on the same object.
 */
using UnityEngine;

public class ActInfo : MonoBehaviour {
   public DungeonUI dungeonUI;
   public UILabel nameLabel;
   public UISprite image;
   public int actNo;
   public UILabel tryLabel;
   public UILabel actLabel;
   private UIScrollView scrollView;
   private bool bDown;
   private bool bScroll;
   
   public ActInfo() {
   }
   
   private void  Start() {
       scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;
    }
    
   private void  Update() {
       if (bDown)
       {
           if (scrollView == null)
           {
               scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;
           }
    
            if (scrollView.currentMomentum != Vector3.zero)
            {
                bScroll = true;
            }
        }
    }
   
   private void  OnPress( bool isDown) {
       if (isDown)
       {
           bDown = true;
           return;
       }
    
        if (isDown == false)
        {
            bDown = false;
            if (bScroll)
            {
                bScroll = false;
                return;
            }
            dungeonUI.OnClickAct(actNo);
        }
        
    }
   
   public void  SetDungeonUI( DungeonUI dungeon) {
      dungeonUI = dungeon;
   }
}
