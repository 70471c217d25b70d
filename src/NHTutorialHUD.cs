/*
 * Tutorial HUD that adds nothing to the base game HUD.
 */
using UnityEngine;
using ZenriMex;

public class NHTutorialHUD : NHGameHUD {

}
