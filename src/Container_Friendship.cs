/*
 * Shows a popup of the summons whose intimacy rose, together with the crowns gained. Awake moves
 * the window under the event root and registers SetIntimacy in the deleCall slot for
 * InGameResult_Friendship. ShowWindow then calls whichever delegate is stored at the given type
 * index. SetIntimacy walks the five deck slots and shows only the summons whose OID appears in the
 * passed list. It packs them left to right and centres the row by the number of empty slots.
 */
using ZenriMex;
using LitJson;
using ProtoData;
using System.Collections.Generic;
using UnityEngine;
// Friendship List

public class Container_Friendship : GUIPopupWindow
{
    [System.Serializable]
    public struct SummmonInfo
    {
        public GameObject Parent;
        public TownInvenSummonIcon Icon;
    }

    public SummmonInfo[] SummonInfos;
    public UILabel m_LabelGetCrown;

    private bool m_SlotPosCached = false;
    private float m_OrgStartPosX;
    private float m_OrgAfterPosX;

    protected void Awake()
    {
        // Without a state machine the method returns before base.Awake is called.
        if (UIStateMachine.StaticUIMachine == null)
            return;
        UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootEvent.transform, this.transform);
        deleCall[(int)UIStateMachine.eCallPopupFuncType.InGameResult_Friendship] = SetIntimacy;
        base.Awake();
    }

    public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
    {
        base.ShowWindow();
        ((deleCallFunc)deleCall[type])(arg1, arg2, arg3);
    }

    public void ClickClose()
    {
        HideWindow();
        UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
        UIStateMachine.StaticUIMachine.FadeEvent.gameObject.SetActive(false);
    }

    public void SetIntimacy(object param1 = null, object param2 = null, object param3 = null)
    {
        SummonsDeck mSummons = ZenriMexMgr.MyUser.MainCharacter.summonsDeck;

        // param1 must be a ulong[] of summon OIDs and param2 a boxed int, or these casts throw.
        ulong[] upSummons = (ulong[])param1;
        int GetCrown = (int)param2;
        Vector3 tVec;
        float StartPosX;
        float AfterPosX;

        // 가로로 세팅.
        if (!m_SlotPosCached)
        {
            m_OrgStartPosX = SummonInfos[0].Parent.transform.localPosition.x;
            m_OrgAfterPosX = SummonInfos[1].Parent.transform.localPosition.x - m_OrgStartPosX;
            m_SlotPosCached = true;
        }
        StartPosX = m_OrgStartPosX;
        AfterPosX = m_OrgAfterPosX;
        
        // 갯수에 따라 빈 공간 처리를 한다.
        StartPosX += (SummonInfos.Length - upSummons.Length) * (AfterPosX * 0.5f);

        m_LabelGetCrown.text = string.Format(LocalizeArdor.GetUIString("UI_INTIMACY_GET_CROWN", "UI_ST").Replace("\\n", "\n"), GetCrown);
        
        // SummonInfos is indexed by deck slot, so it needs at least five entries, while k counts
        // only the shown icons so they sit side by side without gaps.
        for (byte IconIndex = 0, k = 0; IconIndex < 5; IconIndex++)
        {
            Summons summons = mSummons.GetSummons(IconIndex);

            bool isUp = false;

            if (summons != null)
            {
                for (int i = 0; i < upSummons.Length; i++)
                {
                    if (summons.OID == upSummons[i])
                    {
                        SummonInfos[IconIndex].Icon.SummonIconSet(summons);
                        tVec = SummonInfos[IconIndex].Parent.transform.localPosition;
                        tVec.x = StartPosX + (k * AfterPosX);
                        SummonInfos[IconIndex].Parent.transform.localPosition = tVec;
                        isUp = true;
                        k++;
                        break;
                    }
                }                
            }
            if(isUp == true)
                SummonInfos[IconIndex].Parent.SetActive(true);
            else
                SummonInfos[IconIndex].Parent.SetActive(false);
        }
    }
}
