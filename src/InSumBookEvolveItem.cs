/// <summary>
/// Shows a chain of summon icons joined by arrows for an evolution line; clicking an icon opens a
/// detail popup.
/// </summary>
public class InSumBookEvolveItem : UnityEngine.MonoBehaviour
{
	public TownInvenSummonIcon[] SummonIcons = null;

	public UISprite[] Arrors = null;

	void Init()
	{
		for (byte i = 0; i < SummonIcons.Length; i++)
		{
			NGUITools.SetActive(SummonIcons[i].gameObject, false);
		}

		for (byte i = 0; i < Arrors.Length; i++)
		{
			NGUITools.SetActive(Arrors[i].gameObject, false);
		}
	}

	public void SetSummonEvolve(System.Collections.Generic.List<int> evolveID)
	{
		Init();
		// n icons need n-1 arrows between them. Three IDs show arrows 0 and 1 and icons 0 to 2. An
		// empty list shows nothing, because Init has already hidden everything.
		for (byte i = 0; i < evolveID.Count - 1; i++)
		{
			NGUITools.SetActive(Arrors[i].gameObject, true);
		}

		for (byte i = 0; i < evolveID.Count; i++)
		{
			var ProtoInfo = ProtoData.SummonsProto.GetSummonsInfo(evolveID[i]);
			SummonIcons[i].SummonIconProtoSet(ProtoInfo, i);
			SummonIcons[i].clickFunc = OnClickIconFunc;
			NGUITools.SetActive(SummonIcons[i].gameObject, true);
		}
	}

	void OnClickIconFunc(int idx)
	{
		// Only the kind ID of the clicked icon is filled in for the popup.
		ZenriMex.Summons info = new ZenriMex.Summons(new ZenriMex.SummonsInfo() { m_KindID = SummonIcons[idx].KindIdx });
		UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, 12, info);
	}
}
