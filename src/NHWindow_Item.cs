/*
 * Drives the item window, whose toggle tabs switch between reinforcing and evolving an item. Awake
 * wires each tab and the close button, preloads the item detail popups and loads the text tables
 * the window uses. ShowWindow points the shared inventory helper at the user's item inventory,
 * clears the new-item markers and passes an optional target to CheckAddItem. CheckAddItem picks
 * the first tab the item qualifies for and notifies that tab's objects. HideWindow closes additive
 * windows and clears the target.
 */
using UnityEngine;
using System;

public class NHWindow_Item : NHGUIWindow
{
    private const int ERROR_INSUFFICIENCY_GOLD = 99;
    /// <summary>
    /// The values double as indexes into uitoggle and uitoggleObject, so the toggles must be
    /// ordered REINFORCE and then EVOLUATION.
    /// </summary>
    public enum eTapType : int
    {
        REINFORCE = 0,
        EVOLUATION,
        DEFAULT = REINFORCE
    }

    public UIButton uiBtnClose;
    private eTapType tapType;
    public UIToggle[] uitoggle;
    public UISprite[] uiSprNewIndicate;
    
    UIToggledObjects[] uitoggleObject;
    
    protected void Awake()
    {
        base.Awake();

        // Holds one UIToggledObjects per toggle, at the same index, listing the objects that each
        // tab activates.
        uitoggleObject = new UIToggledObjects[uitoggle.Length];
        for (int i = 0, count = uitoggle.Length; i < count; ++i )
        {
            uitoggleObject[i] = uitoggle[i].GetComponent<UIToggledObjects>();

            // Any tab change closes additive windows; the null check skips this when no
            // NHGUIManager instance exists.
            EventDelegate.Add(uitoggle[i].onChange, () =>
            {
                if (null == NHMonoSingleton<NHGUIManager>.Instance)
                {
                    return;
                }

                NHMonoSingleton<NHGUIManager>.Instance.HideAdditiveWindows();
            });
            
        }

        if (uiBtnClose != null)
        {
            EventDelegate.Set(uiBtnClose.onClick, OnBack);
        }
        NHMonoSingleton<NHGUIManager>.Instance.Preload(NHGUIPopup<NHPopup_EquipItemDetailSelect>.PopupName);
        NHMonoSingleton<NHGUIManager>.Instance.Preload(NHGUIPopup<NHPopup_EquipItemDetailCurrent>.PopupName);

        NHMonoSingleton<NHGUIManager>.Instance.Preload(NHGUIPopup<NHPopup_EquipSetItemDetailSelect>.PopupName);
        NHMonoSingleton<NHGUIManager>.Instance.Preload(NHGUIPopup<NHPopup_EquipSetItemDetailCurrent>.PopupName);

        TextLoader.LoadText(Files.SummonsName);
        TextLoader.LoadText(Files.SkillText);
        TextLoader.LoadText(Files.SkillActiveTypeDefine);
        TextLoader.LoadText(Files.SkillElementDefine);
        TextLoader.LoadText(Files.SkillBuffTypeDefine);
        TextLoader.LoadText(Files.SkillBuffIndexDefine);
        TextLoader.LoadText(Files.SkillOptionTypeDefine);
        TextLoader.LoadText(Files.ItemName);
        TextLoader.LoadText(Files.SetItemName);
    }

    public override void OnFrontTop(bool forward)
    {
        base.OnFrontTop(forward);
        NHTownUI_Global.SetGlobalUIState(NHTownUI_Global.eType.Item);
    }

    void ShowWindow()
    {
        ShowWindow(null);
    }
    
    void ShowWindow(ZenriMex.Item target)
    {
        // This is set each time the window shows, before any tab is told about a target.
        NHUIHelper.curItemInven = ZenriMex.ArdorServer.MyUser.ItemInven;

        if (uiSprNewIndicate.Length > 0)
        {
            Array.ForEach(uiSprNewIndicate, (x) =>
            {
                x.cachedGameObject.SetActive(false);
            });
        }

        CheckAddItem(target);
        NHGlobalEvent.SetDirty(true);
        NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.EnterItem);

        NHLevelTransaction.FadeIn();
    }

    public override void HideWindow(EventDelegate.Callback onFinished = null, bool immediately = false)
    {
        if (null != NHMonoSingleton<NHGUIManager>.Instance)
        {
            NHMonoSingleton<NHGUIManager>.Instance.HideAdditiveWindows();
        }

        base.HideWindow(onFinished, immediately);
        NHUIHelper.TargetItem = null;



    }

    /// <summary>
    /// With no target, the reinforce tab is selected and TargetItem is cleared. Otherwise reinforce
    /// is tried first and fusion second. A result of 0 or ERROR_INSUFFICIENCY_GOLD accepts the
    /// item, so an item the user cannot yet afford still opens its tab. If both checks return other
    /// codes, neither the tab nor TargetItem changes.
    /// </summary>
    void CheckAddItem(ZenriMex.Item target)
    {
        if (target == null)
        {
            NHUIHelper.TargetItem = null;
            tapType = eTapType.REINFORCE;
            if (uitoggle.Length > 0)
            {
                uitoggle[(int)tapType].value = true;
            }

            return;
        }

        ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
        int errCode = 0;
        int result = 0;

        errCode = user.IsReinforceItem(target.OID, out result);

        if (errCode == 0 || errCode == ERROR_INSUFFICIENCY_GOLD)
        {
            NHUIHelper.TargetItem = target;

            tapType = eTapType.REINFORCE;
            if (uitoggle.Length > 0)
            {
                uitoggle[(int)tapType].value = true;
            }

            // Every object this tab activates is sent OnAddTarget; DontRequireReceiver lets
            // objects without that method pass silently.
            uitoggleObject[(int)tapType].activate.ForEach((x) =>
            {
                x.gameObject.SendMessage("OnAddTarget", SendMessageOptions.DontRequireReceiver);
            });

            return;
        }

        errCode = user.IsFusionItem(target.OID, out result);

        if (errCode == 0 || errCode == ERROR_INSUFFICIENCY_GOLD)
        {
            NHUIHelper.TargetItem = target;

            tapType = eTapType.EVOLUATION;
            if (uitoggle.Length > 0)
            {
                uitoggle[(int)tapType].value = true;
            }

            uitoggleObject[(int)tapType].activate.ForEach((x) =>
            {
                x.gameObject.SendMessage("OnAddTarget", SendMessageOptions.DontRequireReceiver);
            });

            return;
        }
    }

    void ButtonEvent()
    {
    }
}
