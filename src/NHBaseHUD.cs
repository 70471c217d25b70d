/*
 * Base HUD that holds the head-up info prefabs and gives subclasses a virtual Awake.
 */
using UnityEngine;

public class NHBaseHUD : MonoBehaviour
{
    public GameObject uiHeadUpInfoPrefab;
    public GameObject uiScenarioHeadUpInfoPrefab;


    public NHBaseHUD()
    {
    }


    protected virtual void Awake()
    {
    }
}
