/*
 * Fills the town currency labels once at Start from the current user's ticket, mana, gold and cash
 * values.
 */
using ZenriMex;
using UnityEngine;

public class InTownCredit : MonoBehaviour {
    public UILabel   TicketValue;

    public UILabel   TicketTime;

    public UILabel   ManaValue;

    public UILabel   ManaTime;

    public UILabel   GoldValue;

    public UILabel   CashValue;
    

    #region FUNC
    void Start () {
        CraditUpdate();
	}

    private void CraditUpdate() {
        // With no client mode, the labels keep whatever text they already had.
        if (ZenriMexMgr.ModeID != ClientMode.None) {
            User _user = ZenriMexMgr.MyUser;

            TicketValue.text	= _user.mana.CurTicket.ToString();
            ManaValue.text		= _user.mana.CurMana.ToString();
            GoldValue.text		= _user.Gold.ToString();
            CashValue.text		= _user.Cash.ToString();
        }
    }
    


    #endregion
}
