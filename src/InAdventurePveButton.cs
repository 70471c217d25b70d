/*
 * Fills one PvE entry button: the ticket count label, and the caption, which is copied to both the
 * main label and its shadow label.
 */
using UnityEngine;
using ProtoData;
using LitJson;
using ZenriMex;

public class InAdventurePveButton : MonoBehaviour
{
    public UILabel m_LabelNeedTicketCnt;
	public UILabel m_LabelBtn;
	public UILabel m_LableBtnShadow;

	public void SetPveButton(int NeedTicket, string ButtonName)
	{
        m_LabelNeedTicketCnt.text = NeedTicket.ToString();
		m_LabelBtn.text = ButtonName;
		m_LableBtnShadow.text = ButtonName;
	}

}
