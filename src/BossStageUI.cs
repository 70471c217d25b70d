/*
 * Builds the boss raid stage screen. Start instantiates the banner prefab from Resources into
 * attachGrid and binds the back button. It then finds the BossRaidBtn children Btn_1 to Btn_3 and
 * gives them boss IDs 0 to 2. OnClickSetBossRaidBtn later pushes one index to the label of every
 * one of those buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

public class BossStageUI : MonoBehaviour {
   public UIGrid attachGrid;
   private GameObject bannerInfo;
   private UIButton backBtn;
   private float bossBannerGap = 90f;
   private  System.Collections.Generic.List < BossRaidBannerInfo> bannerInfoList;
    //BossRaidBtns가 가진 BossRaidBtn []
   private BossRaidBtn[] mBStageBtns;
   
   public BossStageUI() {
           // Allocated here so both exist before Start fills them; mBStageBtns has exactly three
           // slots, matching Btn_1 to Btn_3.
           bannerInfoList = new System.Collections.Generic.List < BossRaidBannerInfo > ();
      mBStageBtns = new BossRaidBtn[3];
   }//Start 는 스크립트가 붙은 오브젝트에 맨처음들어갔을때 실행.
   
   private void Start() {
      bannerInfo = Resources.Load("Prefabs/BossRaidBannerInfo") as GameObject;
      // The bound of 1 creates a single banner; each further banner would sit 90 units below the
      // previous one, starting at y = 250.
      for (int i = 0; i < 1; i++) {
          var info = ((GameObject)UnityEngine.GameObject.Instantiate(bannerInfo.gameObject, Vector3.zero, Quaternion.identity)).GetComponent<BossRaidBannerInfo>();
         if (info != null)
         {
            bannerInfoList.Add(info);
         }
         
         bannerInfoList[i].bossUI = gameObject.GetComponent<BossStageUI>();
         bannerInfoList[i].transform.parent = attachGrid.transform;
         bannerInfoList[i].transform.localScale = Vector3.one;
         bannerInfoList[i].transform.localPosition = new Vector3(0, 250 + i * -bossBannerGap, 0);
         bannerInfoList[i].SetBannderInfo(i);
      }
      
      backBtn = transform.FindChild("BackBtn").GetComponent<UIButton>();
      EventDelegate.Set(backBtn.onClick, BackBtn);
      for (int i = 0; i < mBStageBtns.Length; i++) {
         mBStageBtns[i] = transform.FindChild("BossStageBtns").FindChild("Btn_" + (i + 1)).GetComponent<BossRaidBtn>();
         mBStageBtns[i].SetBossID(i);
      }
   }
   
   private void  BackBtn() {
      // Reaches every component on this GameObject that has a ChangeMene method.
      gameObject.SendMessage("ChangeMene", eUIState.TW_Main);
   }
   
   public void  SetEnable( bool enable) {
      if (gameObject.activeSelf != enable) {
         gameObject.SetActive(enable);
      }
   }
   //BossRaidBtns 에서 보스아이디를 다시 받아옴.
   public void  OnClickSetBossRaidBtn( int idx) {
      foreach (var stageBtn in mBStageBtns) {
         stageBtn.SettingRaidBtn(idx);
      }
   }
}
