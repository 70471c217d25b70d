/*
 * Caches mail per category and tracks which categories have unopened new mail. AddPost merges each
 * received page into its category's list, and NewMail flags a category and empties its cache so
 * later pages rebuild it. RemovePost drops one mail once it has been received, and OpenedMail
 * clears the flag. GetGradeFromValue unpacks a grade range from a single value.
 */
using System;
using System.Collections.Generic;


namespace ZenriMex
{
	public class Post
	{
		public class InfoCategory
		{
			public int					m_nTotalCnt;
			public List<MailInfo>		m_Mail = null;
		}
		Dictionary<eCategory, InfoCategory>			m_PostMap = new Dictionary<eCategory, InfoCategory>();
		List<eCategory>								m_NewCategoryMail = new List<eCategory>();


		public Post ()
		{

		}

		// M2C_ANSWER_MAIL_LIST
		public void AddPost(int categoryTotal, eCategory category, int pageNo, byte totalCnt, MailInfo[] mails)
		{
			if( false == m_PostMap.ContainsKey (category))
			{
				InfoCategory info = new InfoCategory();
				info.m_nTotalCnt = 0;
				info.m_Mail = new List<MailInfo>();
				m_PostMap.Add(category, info);
			}
			
			InfoCategory _Info = m_PostMap [category];
			// m_nTotalCnt takes categoryTotal, not the number of mails held.
			_Info.m_nTotalCnt = categoryTotal;
			List<MailInfo> itemList = new List<MailInfo>(mails);
			// Drops incoming mails whose OID is already cached; for example, with 5 and 6 cached
			// and 6 and 7 received, only 7 is appended.
			for (int i = 0; i < _Info.m_Mail.Count;)
			{
				itemList.RemoveAll(x => x.OID == _Info.m_Mail[i].OID);
				++i;
			}
			_Info.m_Mail.AddRange(itemList);	
		}

		public void NewMail(eCategory category)
		{	
			// Remove then Add keeps each category in the list at most once.
			m_NewCategoryMail.Remove (category);
			m_NewCategoryMail.Add (category);


			if( m_PostMap.ContainsKey (category))
			{
				m_PostMap[category].m_nTotalCnt = 0;
				m_PostMap[category].m_Mail.Clear ();
			}
		}
		// 받기 완료. 
		public void RemovePost (eCategory category, UInt64 OID)
		{
			if( false == m_PostMap.ContainsKey (category))
				return;
			
			InfoCategory Info = m_PostMap [category];
			
			Info.m_Mail.RemoveAll (x => x.OID == OID);
		}

		// 우편함에서 사용
		public void GetMails(eCategory category, out int nTotalCnt, out List<MailInfo> mailInfo)
		{
			InfoCategory info = null;
			// Hands out the cached list itself, or null with a count of 0 for a category never
			// loaded.
			if (m_PostMap.TryGetValue (category, out info))
			{
				nTotalCnt = info.m_nTotalCnt;
				mailInfo = info.m_Mail;
			}
			else
			{
				nTotalCnt = 0;
				mailInfo = null;
			}		
		}

		public void GetGradeFromValue (int gradeValue, out int minGrade, out int maxGrade)
		{
			// Values 1 to 7 give a single grade. Any other value has 10 subtracted and is read as
			// bits 0 to 5: the lowest set bit gives minGrade and the highest other set bit gives
			// maxGrade, each as bit index plus 1. For example, 20 leaves 10, which sets bits 1 and
			// 3, giving grades 2 to 4. With only one bit set, maxGrade stays 0.
			switch (gradeValue)
			{
			case 1:
				minGrade = gradeValue;
				maxGrade = gradeValue;
				break;
			case 2:
				minGrade = gradeValue;
				maxGrade = gradeValue;
				break;
			case 3:
				minGrade = gradeValue;
				maxGrade = gradeValue;
				break;
			case 4:
				minGrade = gradeValue;
				maxGrade = gradeValue;
				break;
			case 5:
				minGrade = gradeValue;
				maxGrade = gradeValue;
				break;
			case 6:
				minGrade = gradeValue;
				maxGrade = gradeValue;
				break;
			case 7:
				minGrade = gradeValue;
				maxGrade = gradeValue;
				break;
			default:
				gradeValue -= 10;
				//'magic' bit check
				int s = 1;
				int res1 = 0;
				int res2 = 0;
				for (int i = 0; i < 6; i++)
				{
					if ((gradeValue & s << i) != 0)
					{
						if(res1 == 0)
							res1 = i+1;
						else
							res2 = i+1;
					}
				}				
				minGrade = res1;
				maxGrade = res2;
				break;
			}
		
		}
		public bool isRecvedMail()
		{
			return m_NewCategoryMail.Count > 0;
		}

		public bool isRecvedMailCategory(eCategory category)
		{
			return m_NewCategoryMail.Contains (category);
		}
		
		public void OpenedMail (eCategory category)
		{
			m_NewCategoryMail.Remove (category);
		}
		
	}
}
