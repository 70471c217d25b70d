/*
 * Builds the in-game summon skill buttons once and hands each one its skill slot.
 */
using UnityEngine;

public class NHGUIInGameSummonSkill : MonoBehaviour {
  public GameObject uiItemPrefab;
  public bool friendSummonSkillExisted = false;

  protected NHGUIItem_InGameSummonSkill[] uiItems = null;

  /// <summary>
  /// Five slots, or six when friendSummonSkillExisted is already true at Awake; children are named
  /// from the prefab name plus a two-digit number starting at 01.
  /// </summary>
  private void Awake() {
    int maxCount = 5;
    if(friendSummonSkillExisted){
      maxCount++;
    }
    uiItems = new NHGUIItem_InGameSummonSkill[maxCount];
    for(int i = 0; i < maxCount; ++i) {
      if(null != uiItemPrefab) {
        GameObject buttonObj = NGUITools.AddChild(gameObject, uiItemPrefab); //미리 추가
        if(null != buttonObj) {
          buttonObj.name = string.Format("{0}{1:00}", uiItemPrefab.name, i + 1);
          uiItems[i] = buttonObj.GetComponent<NHGUIItem_InGameSummonSkill>();
        }
      }
    }
  }
  public void Init(CharacterControl owner, SkillMgr skillManager) {
    if(null == uiItems) {
      return;
    }
    // m_Infos needs at least as many entries as there are slots; a slot whose summonID is 0 gets
    // index -1.
    for(int i = 0; i < uiItems.Length; ++i) {
      int index;
      if(skillManager.m_Infos[i].summonID != 0)
        index = i;
      else
        index = -1;
      uiItems[i].Init(owner, skillManager, index);
    }
  }
}
