/*
 * Drives one act entry in a list: a title, an enter button, lock, open and playing markers, the
 * chosen difficulty marker and two indicator icons. The button is wired once in Awake to whatever
 * callback SetInfo last stored, so the action can change without rewiring. SetState sets the
 * visible state, and IsEnter reports it.
 */
using UnityEngine;
using ZenriMex;

public class NHGUIItem_ActNormal : MonoBehaviour {
  public delegate void Callback();

  public enum eState {
    Lock = 0,
    Open,
    Max
  }

  public UIButton uiBtnEnter;
  public UILabel uiLabActTitle;
  public GameObject uiGoStateLock;
  public GameObject uiGoLockDiffSetting;
  public GameObject[] uiGoDiffSetting;
  public GameObject uiGoStateOpen;
  public GameObject uiGoStatePlay;
  public GameObject uiGoIndicatorAnchor;

  protected IconPackage m_uiIndicatorPackage;
  protected IconPackage m_uiIndicatorPackageCharacter;

  protected Callback actionFunc = null;
  protected eState actState = eState.Lock;
  protected eGameDifficultyType diff = eGameDifficultyType.None;

  /// <summary>
  /// True for any state except Lock.
  /// </summary>
  public bool IsEnter {
    get { return (eState.Lock != actState); }
  }

  private void Awake() {
    if(null != uiBtnEnter) {
      EventDelegate.Set(uiBtnEnter.onClick, () => {
        if(null != actionFunc) {
          actionFunc();
        }
      });
    }

    actState = eState.Lock;
  }

  public void SetInfo( string _title, Callback action = null) {
    if(null != uiLabActTitle) {
      uiLabActTitle.text = _title;
    }

    actionFunc = action;
  }

  /// <summary>
  /// The indicator package is loaded on the first call and reused afterwards.
  /// </summary>
  public void SetQuestIconActive( int actID, eGameDifficultyType _diff) {
    NHIndicator.eIndicatorType indicatorType = NHIndicator.Instance.GetActIndicator( actID, _diff);
    if(null == m_uiIndicatorPackage) {
      m_uiIndicatorPackage = IconPackage.Load(uiGoIndicatorAnchor, "Indicator");
    }
    m_uiIndicatorPackage.SetIcon(IconPackage.eIconType.Indicator, (int)indicatorType);
  }

  public virtual void SetState(eState _eState, eGameDifficultyType _diff, bool bPlaying ) {
    actState = _eState;
    diff = _diff;

    if(null != uiGoStateLock) {
      uiGoStateLock.SetActive(eState.Lock == _eState);
    }
    if(null != uiGoStateOpen) {
      uiGoStateOpen.SetActive(eState.Open == _eState);
    }
    if(null != uiGoStatePlay) {
      uiGoStatePlay.SetActive(bPlaying);
    }

    if(null != uiGoDiffSetting) {
      // Difficulty values map to the array slot one below them, so value 1 selects element 0;
      // while locked, every difficulty marker is hidden.
      int selectIndex = (int)diff - 1;
      for(int i = 0, max = uiGoDiffSetting.Length; i < max; ++i) {
        uiGoDiffSetting[i].gameObject.SetActive(_eState != eState.Lock && i == selectIndex);
      }
    }

    if(null != uiGoStatePlay) {
      uiGoStatePlay.SetActive(bPlaying);

      // The character indicator loads lazily under the play marker; while playing, it shows the
      // main character's kind ID minus one.
      if(null == m_uiIndicatorPackageCharacter) {
        m_uiIndicatorPackageCharacter = IconPackage.Load(uiGoStatePlay, "Indicator");
      }

      if(bPlaying) {
        m_uiIndicatorPackageCharacter.SetIcon(IconPackage.eIconType.Indicator, (int)ArdorServer.MyUser.MainCharacter.KindID-1);
      }else{
        m_uiIndicatorPackageCharacter.SetIcon(IconPackage.eIconType.Indicator, -1);
      }
    }
  }

  /// <summary>
  /// Unlike SetState, this needs uiGoStatePlay assigned.
  /// </summary>
  public Vector3 GetPlayAnchor() {
    return uiGoStatePlay.transform.position;
  }
}
