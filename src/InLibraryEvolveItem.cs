/*
 * Shows an evolution chain of up to five summons as a row of icons joined by arrows. SetEvolveItem
 * first calls Init. On its first run, Init builds the icon row by cloning the SummonIcon template.
 * On every run it hides every icon and arrow, so each call starts from a blank row. Clicking an
 * icon opens a detail popup for that summon's kind.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoData;
using ZenriMex;

public class InLibraryEvolveItem : MonoBehaviour
{
	public TownInvenSummonIcon SummonIcon;

	private TownInvenSummonIcon[] m_Summon;
	public UISprite[] m_Arrows;


	private void Init()
	{
		if (m_Summon == null)
		{
			// Five slots are cloned once. Their x steps by 160 from -300, giving -300, -140, 20,
			// 180 and 340.
			m_Summon = new TownInvenSummonIcon[5];

			for (byte i = 0; i < 5; ++i)
			{
				TownInvenSummonIcon child = NGUITools.AddChild(this.gameObject, SummonIcon.gameObject).GetComponent<TownInvenSummonIcon>();

				child.transform.localPosition = new Vector3(-300f + (i * 160f), 25f, 0f);

				m_Summon[i] = child;
			}

			for (byte i = 0; i < m_Arrows.Length; ++i)
			{
				// Arrows start 80 to the right of icon 0 (-220), so each one sits midway between
				// two neighbouring icons.
				m_Arrows[i].transform.localPosition = new Vector3(-220f + (i * 160f), 0f, 0f);
			}
		}

		for (byte i = 0; i < m_Summon.Length; ++i)
		{
			NGUITools.SetActive(m_Summon[i].gameObject, false);
		}

		for (byte i = 0; i < m_Arrows.Length; ++i)
		{
			NGUITools.SetActive(m_Arrows[i].gameObject, false);
		}
	}

	public void SetEvolveItem(List<int> evolveID)
	{
		Init();

		// A chain of n summons needs n - 1 arrows. evolveID must hold at most five IDs, and
		// m_Arrows must have at least n - 1 entries, or the indexing goes past the arrays.
		for (byte i = 0; i < evolveID.Count - 1; ++i)
		{
			NGUITools.SetActive(m_Arrows[i].gameObject, true);
		}

		for (byte i = 0; i < evolveID.Count; ++i)
		{
			SummonsProtoInfo proto = SummonsProto.GetSummonsInfo(evolveID[i]);

			m_Summon[i].SummonIconProtoSet (proto, i);
			m_Summon[i].clickFunc = OnClickFunc;
			NGUITools.SetActive(m_Summon[i].gameObject, true);
		}
	}

	private void OnClickFunc(int idx)
	{
		// idx indexes m_Summon. SetEvolveItem hands each icon its position i along with its proto.
		// Only the clicked icon's kind is copied into a fresh Summons for the popup.
		Summons newSummon = new Summons(new SummonsInfo()
			{
				m_KindID = m_Summon[idx].KindIdx,
			});

		UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, 12, newSummon);
	}
}
