/*
 * Shows a floating "Lv. N name" label for a player-character actor. It keeps retrying until the
 * lookups by player ID return a name and level.
 */
using UnityEngine;

public class InTownHud : MonoBehaviour
{
  //============================================================
  [HideInInspector]
  public Actor    TargetActor;
  public UILabel  NameT;

  HUDText     mHudText;
  UIFollowTarget mFollow;

  System.Text.StringBuilder m_txt = new System.Text.StringBuilder();
  //============================================================

  //============================================================
  public void HudSet(Actor actor, string name, int Lv)
  {
    if (actor == null) return;

    TargetActor = actor;

    // Only PC actors get a label; other actor types leave NameT untouched.
    switch (TargetActor.actorType)
    {
      case ZenriMex.eActorType.PC:
        NoneControlActorSet(true);
        break;
      default:
        break;
    }
  }
  //============================================================
  void FindPCName()
  {
    // Called repeatedly through InvokeRepeating. Passing false stops each retry from scheduling
    // another repeat, and any exception is swallowed so polling carries on.
    try
    {
      NoneControlActorSet(false);
    }
    catch { }
  }
  //============================================================
  void NoneControlActorSet(bool bFind)
  {
    string name = Actor.GetPlayerName(TargetActor.ADO.PlayerID);
    int Lv = Actor.GetPlayerLv(TargetActor.ADO.PlayerID);

    // An empty name or a negative level means the data is not ready. Only the first attempt starts
    // the repeat, using the current frame time as its interval.
    if (string.IsNullOrEmpty(name) || Lv < 0)
    {
      if (bFind)
        InvokeRepeating("FindPCName", 0.0f, Time.deltaTime);

      return;
    }

    m_txt.Remove(0, m_txt.Length);
    m_txt.AppendFormat("Lv. {0} {1}", Lv, name);
    NameT.text = m_txt.ToString();

    CancelInvoke("FindPCName");
  }
  //============================================================
}
