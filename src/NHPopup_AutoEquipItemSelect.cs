/*
 * A popup that asks the player to pick a fighter, wizard or archer and requests an automatic equip
 * for that class on the deck type given to ShowWindow. ShowWindow must run before a button press,
 * because the request reads the stored deck type. On a success reply the popup closes and the
 * global dirty flag is cleared.
 */
using ZenriMex;
using UnityEngine;

public class NHPopup_AutoEquipItemSelect : NHGUIPopup<NHPopup_AutoEquipItemSelect>
{
    public UIButton uiButtonFighter= null;
    public UIButton uiButtonWizard= null;
    public UIButton uiButtonArcher= null;
    
    public GameObject uiGoDimmed= null;

    protected void Awake()
    {
        base.Awake();

        if (uiButtonFighter != null)
        {
            // EventDelegate.Set replaces any handlers already on the button, so each button fires
            // only this selection.
            EventDelegate.Set(uiButtonFighter.onClick, () => 
            {                
                OnSelectCharacter(ZenriMex.eCharacterKind.Fighter);
            });
        }
        if (uiButtonWizard != null)
        {
		    EventDelegate.Set( uiButtonWizard.onClick, () => 
            {                
                OnSelectCharacter(ZenriMex.eCharacterKind.Wizard);
            });
        }
        if (uiButtonArcher != null)
        {
		    EventDelegate.Set( uiButtonArcher.onClick, () => 
            {                
                OnSelectCharacter(ZenriMex.eCharacterKind.Archer);
            });
        }

        if(null != uiGoDimmed)
        {
            // A tap on the dimmed background closes the popup as OK without sending a request.
            UIEventListener.Get(uiGoDimmed).onClick = (obj) =>
            {
                OnOK();
            };
        }
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private ZenriMex.eDeckType deckType;
    //-----------------------------------------------------------------------------------------------------------
    void ShowWindow (ZenriMex.eDeckType _deckType)
    {
        deckType = _deckType;
    }

    void OnSelectCharacter (ZenriMex.eCharacterKind _kind_id)
    {
        // Both values are narrowed to byte, so the kind and deck enums must fit in 0 to 255.
        NHNet.Request("C2S_AutoEquip", /* parameter */ (byte)_kind_id, (byte)deckType)
            .OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
            {
                if (SRFCID == S2CMethodPacketID._S2C_AutoEquip)
                {
                    OnOK();
                    NHGlobalEvent.SetDirty(false);
                    return NHNet.eWait.Stop; // 여기서 응답을기다림을 종료합니다.
                }
                else if (SRFCID == S2CMethodPacketID._S2C_ErrCode)
                {
                    NHAsyncServerCaller.Params_S2C_ErrCode errParam = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;

                    // An error for packet ID 130 also closes the popup, but it does not clear the
                    // dirty flag.
                    if (errParam.C2SPacketID == 130)
                    {
                        OnOK();
                        return NHNet.eWait.Stop; // 여기서 응답을기다림을 종료합니다.
                    }
                }
                return NHNet.eWait.Continue;    // 계속해서 응답을 기다리고 싶을 때.
            });
    }
}
