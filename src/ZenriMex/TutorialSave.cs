/*
 * Stores tutorial completion as 64 flag bits packed into an Int64, where tutorial ID n uses bit
 * n-1. GetBeginTutorialNo maps a cleared act number to a tutorial ID; for example, act 6 gives
 * tutorial 4, which checks bit 3.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ZenriMex {
	public class TutorialSave {
		private BitArray m_SaveData;
		private Dictionary<short, byte> m_dic = new Dictionary<short, byte>();

		public TutorialSave(Int64 saveData) {
			SetSavedata(saveData);

			m_dic.Add(3, 3); //소환수전투
			m_dic.Add(6, 4); //운명의 조각
			m_dic.Add(9, 5); //춤추는 보석
		}

		public void SetSavedata(Int64 saveData) {
			Byte[] bytes = BitConverter.GetBytes(saveData);
			m_SaveData = new BitArray(bytes);
		}

		/// <summary>
		/// 튜토리얼을 진행했다는 표시
		/// </summary>
		public bool isComplteTutorial(byte ID) {
			if (m_SaveData.Count < ID) return false;
			return m_SaveData.Get(ID-1);
		}


		public Int64 Save(byte ID) {
			if (m_SaveData.Count >= ID) {
				m_SaveData.Set(ID-1, true);
			}

			// CopyTo fills only the first eight bytes, and ToInt64 reads exactly those bytes.
			Byte[] bytes = new Byte[m_SaveData.Count];
			m_SaveData.CopyTo(bytes, 0);
			return BitConverter.ToInt64(bytes, 0);
		}

		public byte GetBeginTutorialNo(short ClearScenarioActNo) { //ClearScenarioActNo기준에 따라 튜토리얼번호를 반환, 0반환하면 튜토리얼 진행 x
			byte TutorialNo =new byte();
			if (!m_dic.TryGetValue(ClearScenarioActNo, out TutorialNo)) return 0;

			if (this.isComplteTutorial(TutorialNo)) return 0;
			return TutorialNo;
		}
	}//end class
}
