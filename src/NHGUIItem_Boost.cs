/*
 * Shows a gold or exp boost icon with its remaining time, and hides itself when no boost is active
 * or the boost runs out.
 */
using UnityEngine;
using System.Collections;
using ZenriMex;

public class NHGUIItem_Boost : MonoBehaviour {
  public enum eBoostType {
    Exp=0,
    Gold,
  }
  public GameObject uiGoAnchor;
  public eBoostType boostType = eBoostType.Gold;
  public UILabel uiLabTime;

  private IconPackage _iconPackage;

  private long m_endTick;
  private void Awake () {
  }

  private void OnDestroy () {
  }

  public void OnBoostFunc (ZenriMex.Boost _boost) {
    if (_iconPackage == null) {
      _iconPackage = IconPackage.Load (uiGoAnchor, NHCommonUtils.Fmt("boostIcon {0}", boostType == eBoostType.Gold ? "Gold" : "Exp"));
      _iconPackage.SetIcon (IconPackage.eIconType.Reward_StackItem, boostType == eBoostType.Gold ? 7 : 4);
    }
    // The end time is in ticks. A positive value restarts the countdown and repositions the parent
    // grid, since this entry's visibility may have changed.
    m_endTick = boostType == eBoostType.Gold ? _boost.GoldBoost : _boost.ExpBoost;

    System.DateTime temp = new System.DateTime (System.Math.Max (0L, m_endTick));

    if (0 < m_endTick) {
      gameObject.SetActive (true);
      // The coroutine is started by name, so it must also be stopped by name.
      StopCoroutine ("TickCounter");
      StartCoroutine ("TickCounter", m_endTick);
      UIGrid uiGridBase = GetComponentInParent<UIGrid> ();
      if(uiGridBase != null)
        uiGridBase.Reposition();
    } 
    else {
      StopCoroutine ("TickCounter");
      gameObject.SetActive (false);
    }
  }

  IEnumerator TickCounter (long tick) {
    while (true) {
      // Each second the remaining ticks are shown as hours and minutes, e.g. 90 minutes left gives
      // "1:30"; when none remain, the object hides and the loop ends.
      long diff = tick - ServerTime.Now.Ticks;
      if (diff > 0) {
        System.DateTime temp = new System.DateTime (diff);
        uiLabTime.text = NHCommonUtils.Fmt("{0}:{1}", temp.Hour, temp.Minute);
      } else {
        gameObject.SetActive (false);
        yield break;
      }
      yield return new WaitForSeconds (1.0f);
    }

  }
}
