/*
 * Compares an inventory item against the one currently in place and lets the player equip or sell
 * it. ShowPopup passes the two object IDs to Show. ShowWindow resets every widget through
 * InitPopup, then ItemCompareSetting looks both items up in the item inventory, fills two icon
 * slots, shows set and deck markers and builds the stat difference label. When
 * NotEquipReasonToLabel returns text, that reason is shown. The IDs are stored last and later read
 * by the set info, equip and sell handlers, which call the server and close the popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using ZenriMex;

public class NHPopup_ItemEquip : NHGUIPopup<NHPopup_ItemEquip>
{
    #region UI REFERENCING
    public UILabel  uiLabNotEquipReasion;
    public UILabel  uiLabCompareStatValue;

    public UIButton uiBtnSell;
    public UIButton uiBtnEquip;
    public UIButton uiBtnCurrentItemSetInfo;
    public UIButton uiBtnCompareItemSetInfo;

    public GameObject uiGoCurrentItemInfo;
    public GameObject uiGoCompareItemInfo;

    public GameObject uiTrCurrentSlot;
    public GameObject uiTrCompareSlot;
    public GameObject uiGoIconPrefab;


    /// <summary>
    /// Icon instances are created once from uiGoIconPrefab in InitPopup and reused on later
    /// openings.
    /// </summary>
    private NHGUIItem_EquipIcon m_currentEquipIcon;
    private NHGUIItem_EquipIcon m_compareEquipIcon;

    public UISprite uiSprPveDeckEquipOn;
    public UISprite uiSprPveDeckEquipOff;
    public UISprite uiSprPvpDeckEquipOn;
    public UISprite uiSprPvpDeckEquipOff; 
     
    #endregion
    #region ETC VARIABLE
    /// <summary>
    /// Object IDs of the shown items. They are zeroed in InitPopup and set at the end of
    /// ItemCompareSetting, and a zero compareOID makes the sell handler do nothing.
    /// </summary>
    private ulong currentOID = 0;
    private ulong compareOID = 0;        
    #endregion
    #region UNITY_FUNCTION
    protected new void Awake()
    {
        base.Awake();

        if ( uiBtnCurrentItemSetInfo != null )
        {
                EventDelegate.Add(uiBtnCurrentItemSetInfo.onClick, OnButtonCurrentItemSetInfo);            
        }
        if ( uiBtnCompareItemSetInfo != null )
        {
                EventDelegate.Add(uiBtnCompareItemSetInfo.onClick, OnButtonCompareItemSetInfo);
        }
        
        if (uiBtnSell != null)
        {
            // Sell and equip start their coroutines by name string, so the method names must stay
            // exactly as spelled.
            EventDelegate.Add(uiBtnSell.onClick, ()=>
            {
                StartCoroutine("OnItemSellButtonClick");
            });
        }

        if (uiBtnEquip != null)
        {
            EventDelegate.Add(uiBtnEquip.onClick, ()=>
            {
                StartCoroutine("OnItemEquipButtonClick");       
            });
        }
    }

    public void OnEnable()
    {
    }


    public void OnDisable()
    {
        
    }
    #endregion


    #region INTERFACE_FUNCTION
    /// <summary>
    /// Forwards the two IDs to Show together with the optional reply callback.
    /// </summary>
    public static void ShowPopup(ulong currentOID , ulong compareOID, Action<PopupReply> _callBack = null)
    {
        NHGUIPopup<NHPopup_ItemEquip>.Show(_callBack, currentOID, compareOID);
    }

    #endregion

    #region WINDOW_FUNCTION

    /// <summary>
    /// Order matters: InitPopup clears state and hides the optional markers before
    /// ItemCompareSetting turns on only the ones that apply.
    /// </summary>
    private void ShowWindow( ulong currentOID , ulong compareOID)
    {
        InitPopup();
        ItemCompareSetting( currentOID , compareOID );        
    }

    private void ReflashState(bool _onlyBody)
    {

    }
    #endregion

    #region ETC FUNCTION
    /// <summary>
    /// Returns every widget to its default. Labels are emptied, both info panels shown, set info
    /// buttons and all four deck markers hidden, icons cleared and stored IDs zeroed.
    /// </summary>
    private void InitPopup()
    {
        if (uiLabNotEquipReasion != null)
        {
            uiLabNotEquipReasion.text = string.Empty;
        }

        if (uiLabCompareStatValue != null )
        {
            uiLabCompareStatValue.text = string.Empty;
        }

        if (uiGoCurrentItemInfo != null )
        {
            NGUITools.SetActive(uiGoCurrentItemInfo , true );        
        }

        if (uiGoCompareItemInfo != null)
        {
            NGUITools.SetActive(uiGoCompareItemInfo, true);
        }

        if ( uiBtnCurrentItemSetInfo != null )
        {
            NGUITools.SetActive( uiBtnCurrentItemSetInfo.gameObject, false);
        }

        if (uiBtnCompareItemSetInfo != null)
        {
            NGUITools.SetActive(uiBtnCompareItemSetInfo.gameObject, false);
        }

        // Icons are created lazily, only on the first call, under their slot objects.
        if ( m_currentEquipIcon == null )
        {
            m_currentEquipIcon = NGUITools.AddChild( uiTrCurrentSlot , uiGoIconPrefab ).GetComponent<NHGUIItem_EquipIcon>();
        }

        if ( m_compareEquipIcon == null)
        {
            m_compareEquipIcon = NGUITools.AddChild(uiTrCompareSlot, uiGoIconPrefab).GetComponent<NHGUIItem_EquipIcon>();
        }

        if (m_currentEquipIcon != null)
        {
            // The cast selects the Action overload of SetItemInfo; a bare null would be ambiguous
            // with the Item overload used later.
            m_currentEquipIcon.SetItemInfo((Action<NHGUIItem_EquipIcon>)null);
        }

        if (m_compareEquipIcon != null)
        {
            m_compareEquipIcon.SetItemInfo((Action<NHGUIItem_EquipIcon>)null);
        }

        if ( uiSprPveDeckEquipOn != null )
        {
            NGUITools.SetActive( uiSprPveDeckEquipOn.gameObject , false );
        }
        if (uiSprPveDeckEquipOff != null)
        {
            NGUITools.SetActive(uiSprPveDeckEquipOff.gameObject, false);
        }

        if ( uiSprPvpDeckEquipOn != null )
        {
            NGUITools.SetActive(uiSprPvpDeckEquipOn.gameObject, false);
        }
        if ( uiSprPvpDeckEquipOff != null )
        {
            NGUITools.SetActive(uiSprPvpDeckEquipOff.gameObject, false);
        }
        currentOID = 0;
        compareOID = 0;
    }

	private void ItemCompareSetting(ulong currentOID , ulong compareOID )
    {        
        // The set buttons and deck markers check for a missing item before reading it.
        Inventory inv = ArdorServer.MyUser.ItemInven;

        Item currentItem = inv.FindItem(currentOID);
        Item compairItem = inv.FindItem(compareOID);

        if (m_currentEquipIcon != null)
        {
            m_currentEquipIcon.SetItemInfo(currentItem);

            if (currentItem != null)
            {
                // A positive m_SetItemID reveals the set info button for that item.
                if (currentItem.TableData.m_SetItemID > 0)
                {
                    if (uiBtnCurrentItemSetInfo != null)
                    {
                        NGUITools.SetActive(uiBtnCurrentItemSetInfo.gameObject, true);
                    }
                }
            }
        }

        if (m_compareEquipIcon != null)
        {
            m_compareEquipIcon.SetItemInfo(compairItem);

            if (compairItem != null)
            {
                if (compairItem.TableData.m_SetItemID > 0)
                {
                    if (uiBtnCompareItemSetInfo != null)
                    {
                        NGUITools.SetActive(uiBtnCompareItemSetInfo.gameObject, true);
                    }
                }
            }

            
          // Exactly one marker of each On/Off pair is shown. On is shown when the compared item
          // has a nonzero equipped character ID for that deck (PVE here, PVP below). Off is shown
          // otherwise, including when the item is missing.
          if ( compairItem != null && compairItem.EquipedChaOID != 0 )
          {
                if ( uiSprPveDeckEquipOn != null)
                {
                    NGUITools.SetActive( uiSprPveDeckEquipOn.gameObject , true );
                }
          }
          else
          {
                if (uiSprPveDeckEquipOff != null)
                {
                    NGUITools.SetActive(uiSprPveDeckEquipOff.gameObject, true);
                }
          }

          if ( compairItem != null && compairItem.PVPEquipedChaOID != 0 )
          {
                if ( uiSprPvpDeckEquipOn != null )
                {
                    NGUITools.SetActive( uiSprPvpDeckEquipOn.gameObject , true );
                }
          }
          else
          {
                if ( uiSprPvpDeckEquipOff != null )
                {
                    NGUITools.SetActive( uiSprPvpDeckEquipOff.gameObject , true );
                }
          }
            
        }

        // Current stats are the main character's PVE stats as they stand. Compare stats are what
        // GetCharacterStateForItemInfo returns for the compared item in the PVE deck.
        UserStatInfo currentStatInfo = ArdorServer.MyUser.ToCharacterStatInfo(eDeckType.PVE);
        UserStatInfo compairStatInfo = ArdorServer.MyUser.GetCharacterStateForItemInfo(compairItem, eDeckType.PVE);
        
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        // The compared item's option picks which stat pair is shown, and LUC reads the m_CRI
        // field. Options outside these four add nothing.
        switch (compairItem.optionType)
        {
            case eItemOption.ATK:
                sb.Append(ItemCompareStatToLabel(compairItem.optionType, currentStatInfo.m_ATK.r, compairStatInfo.m_ATK.r));
                break;
            case eItemOption.DEF:
                sb.Append(ItemCompareStatToLabel(compairItem.optionType, currentStatInfo.m_DEF.r, compairStatInfo.m_DEF.r));
                break;
            case eItemOption.HP:
                sb.Append(ItemCompareStatToLabel(compairItem.optionType, currentStatInfo.m_HP.r, compairStatInfo.m_HP.r));
                break;
            case eItemOption.LUC:
                sb.Append(ItemCompareStatToLabel(compairItem.optionType, currentStatInfo.m_CRI.r, compairStatInfo.m_CRI.r));
                break;
        }

        // When an item is already in place, a second segment for its own option follows after a
        // space. It is still measured as current versus compare stats.
        if (currentItem != null)
        {
            sb.Append(" ");

            switch (currentItem.optionType)
            {
                case eItemOption.ATK:
                    sb.Append(ItemCompareStatToLabel(currentItem.optionType, currentStatInfo.m_ATK.r, compairStatInfo.m_ATK.r));
                    break;
                case eItemOption.DEF:
                    sb.Append(ItemCompareStatToLabel(currentItem.optionType, currentStatInfo.m_DEF.r, compairStatInfo.m_DEF.r));
                    break;
                case eItemOption.HP:
                    sb.Append(ItemCompareStatToLabel(currentItem.optionType, currentStatInfo.m_HP.r, compairStatInfo.m_HP.r));
                    break;
                case eItemOption.LUC:
                    sb.Append(ItemCompareStatToLabel(currentItem.optionType, currentStatInfo.m_CRI.r, compairStatInfo.m_CRI.r));
                    break;
            }
        }

        if (uiLabCompareStatValue != null)
        {
            uiLabCompareStatValue.text = sb.ToString();
        }

        // A nonempty reason hides the current item panel and fills the reason label. An empty
        // result leaves both panels visible.
        string InVaildEquipReasonText = NotEquipReasonToLabel( currentOID , compareOID );

        if ( string.IsNullOrEmpty( InVaildEquipReasonText ) == false )
        {
            if ( uiGoCurrentItemInfo != null )
            {
                NGUITools.SetActive( uiGoCurrentItemInfo , false );
            }

            if ( uiLabNotEquipReasion != null )
            {
                uiLabNotEquipReasion.text = InVaildEquipReasonText;
            }
        }

        // Stored last, so the handlers see the IDs of the items actually shown.
        this.currentOID = currentOID;
        this.compareOID = compareOID;
    }

    private void OnButtonCurrentItemSetInfo()
    {
        Inventory _inv = ArdorServer.MyUser.ItemInven;

        // Sets NHUIHelper.currentItem before opening the set info popup. The reply callback
        // restores current and choice items to this popup's pair.
        NHUIHelper.currentItem = _inv.FindItem(currentOID);

        NHGUIPopup<NHPopup_ItemSetInfo>.Show((PopupReply param) =>
        {
            NHUIHelper.currentItem = _inv.FindItem(currentOID);
            NHUIHelper.choiceItem = _inv.FindItem(compareOID);
        }, currentOID);
    }

    private void OnButtonCompareItemSetInfo()
    {
        Inventory _inv = ArdorServer.MyUser.ItemInven;

        // Same as the current-item handler, but opens set info for the compared item. The same
        // pair is restored on reply.
        NHUIHelper.currentItem = _inv.FindItem(compareOID);

        NHGUIPopup<NHPopup_ItemSetInfo>.Show((PopupReply param) =>
        {
            NHUIHelper.currentItem = _inv.FindItem(currentOID);
            NHUIHelper.choiceItem = _inv.FindItem(compareOID);
        }, compareOID );
    }


    IEnumerator OnItemEquipButtonClick()
    {
        User user = ArdorServer.MyUser;
        Character mainCharacter = user.MainCharacter;
        // The slot comes from the compared item's table data. The request equips that item on the
        // main character in the PVE deck.
        byte targetSlot = (byte)user.ItemInven.FindItem(compareOID).TableData.GetEquipSlot();

        yield return NHAsyncServerCaller.Request("C2S_ItemEquip", compareOID, mainCharacter.OID, targetSlot, eDeckType.PVE)
        .OnResult((ResultType resultTyepe, NHAsyncServerCaller.Params_S2C_ItemEquip param) =>
        {
            // The result type is not checked: on any reply the popup closes with OK and the global
            // dirty flag is set.
            OnOK();
            NHGlobalEvent.SetDirty(true);
        });
    }
    IEnumerator OnItemSellButtonClick()
    {        
        // With no compared item there is nothing to sell, so the coroutine ends without a request.
        if ( compareOID == 0 )
        {
            yield break;
        }

        User user = ArdorServer.MyUser;
        Character mainCharacter = user.MainCharacter;
        byte targetSlot = (byte)user.ItemInven.FindItem(compareOID).TableData.GetEquipSlot();
        
        yield return NHAsyncServerCaller.Request("C2S_SellItem", compareOID)
        .OnResult((ResultType resultTyepe, NHAsyncServerCaller.Params_S2C_SellItem param) =>
        {
            OnOK();
            NHGlobalEvent.SetDirty(true);
        });
    }

    /// <summary>
    /// Runs its checks in order and returns the message of the first rule that fails. The order is:
    /// already equipped, equip level above user level, class not allowed for the main character's
    /// KindID, then skill orb type. An empty string means none of the rules failed.
    /// </summary>
    string NotEquipReasonToLabel(ulong currentOID, ulong compareOID)
    {
        User user = ArdorServer.MyUser;
        Character mainCharacter = user.MainCharacter;

        Item currentItem = user.ItemInven.FindItem(currentOID);
        Item compairItem = user.ItemInven.FindItem(compareOID);

        byte targetSlot = (byte)compairItem.TableData.GetEquipSlot();
        
        if ( compairItem.isEquiped == true )
        {
            return "이미 장착되었습니다.";
        }
        if (compairItem.EquipLevel > user.Level )
        {
            return "레벨이 모자랍니다.";
        }
        if ( compairItem.TableData.IsEquipAble(mainCharacter.KindID) == false )
        {
            return "캐릭터 클래스가 달라 장착이 불가합니다.";
        }
        if ( compairItem.ItemType == eItemType.SkillOrb )
        {
            return "오브는 장착이 불가합니다.";
        }
        
        return string.Empty;
    }


    /// <summary>
    /// Builds one segment: a label for the option, a space, then the colour-tagged difference from
    /// CompareValueToLabel.
    /// </summary>
    private string ItemCompareStatToLabel(ZenriMex.eItemOption option, int current, int compare)
    {
        StringBuilder sb = new StringBuilder();

        switch (option)
        {
            case eItemOption.ATK: sb.Append( "텍스트 로드 작업 필요 ATK : "); break;
            case eItemOption.DEF: sb.Append( "텍스트 로드 작업 필요 DEF : " ); break;
            case eItemOption.HP: sb.Append("텍스트 로드 작업 필요 HP : " ); break;
            case eItemOption.LUC: sb.Append("텍스트 로드 작업 필요 LUC : "); break;
        }

        sb.Append(" ");
        sb.Append(CompareValueToLabel(current, compare));
        return sb.ToString();
    }

    /// <summary>
    /// Returns a colour-tagged signed difference closed by [-]. A current value of zero or less
    /// shows +compare. Example: current 120 and compare 100 give -20 in one tag, while current 100
    /// and compare 130 give +30 in the other. Equal values give an empty string.
    /// </summary>
    private string CompareValueToLabel(int current, int compare)
    {
        StringBuilder sb = new StringBuilder();

        if ( current <= 0 )
        {
            sb.AppendFormat("{0}+{1}[-]", "[FF0000]", compare);
        }
        else if (current > compare)
        {
            sb.AppendFormat("{0}-{1}[-]", "[2D72FF]", current - compare);
        }
        else if (current < compare)
        {
            sb.AppendFormat("{0}+{1}[-]", "[FF0000]", compare - current);
        }
        else
        {
            sb.AppendFormat("");
        }

        return sb.ToString();
    }
    #endregion
}
