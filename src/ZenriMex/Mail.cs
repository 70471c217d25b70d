/*
 * Caches mail pages from the server, one PostInfo per category. SetCategoryMail records the
 * category total and the highest page reached so far. It then has AddMail append the received
 * mails whose OID is not yet held, tagging each with that highest page. SetMailRemoveSort drops
 * one mail by OID, or clears the category when OID is 0, renumbers the pages of the mails after it
 * at five per page, and calls C2S_MailList for the new last page. FindMails returns the cached
 * PostInfo object itself, or null for a category that was never set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriMex
{
	public class Mail
	{
		public class Info
		{
			public int m_nPageNo;
			public MailInfo  m_Info;
		};

		public class PostInfo
		{
			public int m_nCategoryFullCnt;
			public int m_nCategoryNowPage;
			public List<Info> m_CategoryMails;
		};

		Dictionary<eCategory,PostInfo> m_MailMap = new Dictionary<eCategory, PostInfo>();

		public Mail()
		{

		}

		public PostInfo FindMails(eCategory category)
		{
			if (m_MailMap.ContainsKey(category))
				return m_MailMap[category];

			return null;
		}
		public void SetCategoryMail(int categoryTotal,eCategory category,int pageNo,byte totalCnt,MailInfo[] mails)
		{
			if(m_MailMap.ContainsKey(category)==false)
			{
				PostInfo info=new PostInfo();
				info.m_nCategoryNowPage=0;
				info.m_nCategoryFullCnt=0;
				info.m_CategoryMails=new List<Info>();
				m_MailMap.Add(category,info);
			}
			PostInfo updateInfo=m_MailMap[category];
			updateInfo.m_nCategoryFullCnt=categoryTotal;
			if(pageNo > updateInfo.m_nCategoryNowPage)
				updateInfo.m_nCategoryNowPage = pageNo;
			
			AddMail(category,updateInfo.m_nCategoryNowPage,mails);
		}

		public void AllReceivePost(eCategory category)
		{
			// Precondition: the category must already be in the map, because the Dictionary
			// indexer throws KeyNotFoundException for a missing key.
			if(m_MailMap[category]!=null)
			{
				m_MailMap[category].m_nCategoryFullCnt=0;
				m_MailMap[category].m_nCategoryNowPage=0;
				m_MailMap[category].m_CategoryMails.Clear();
			}
		}

		public void SetMailRemoveSort(eCategory category,ulong OID)
		{
			if(m_MailMap.ContainsKey(category)==false)
			{
				PostInfo InitInfo=new PostInfo();
				InitInfo.m_nCategoryNowPage=0;
				InitInfo.m_nCategoryFullCnt=0;
				InitInfo.m_CategoryMails=new List<Info>();
				m_MailMap.Add(category,InitInfo);
			}
			PostInfo info = m_MailMap[category];
			if(info.m_CategoryMails.Count <= 0)
				return;

			// An OID of 0 clears the whole category instead of removing one mail.
			if (OID == 0)
			{
				AllReceivePost(category);
				return;
			}

			int remove = info.m_CategoryMails.FindIndex(x => x.m_Info.OID == OID);
			if (remove < 0)
				return;

			info.m_CategoryMails.RemoveAt(remove);
			if (info.m_CategoryMails.Count <= 0)
			{
				info.m_nCategoryNowPage = 0;
				info.m_CategoryMails.Clear();
			}
			else
			{
				for (int i=0; i < m_MailMap[category].m_CategoryMails.Count; i++)
				{
					if (remove <= i)
					{
						// Pages hold five mails each and count from 1, so after a removal index 7
						// gets 7 / 5 + 1 = 2. Mails before the removed index keep their page.
						m_MailMap[category].m_CategoryMails[i].m_nPageNo = i / 5 + 1; 
					}
				}
				// The current page becomes the page of the last held mail, so the request below
				// asks for that page again.
				m_MailMap[category].m_nCategoryNowPage = m_MailMap[category].m_CategoryMails[m_MailMap[category].m_CategoryMails.Count - 1].m_nPageNo;
				ArdorServerCaller.Instance.C2S_MailList(category, info.m_nCategoryNowPage);
			}

		}


		void AddMail(eCategory category,int pageNo,MailInfo[] mails)
		{
			//새로 받은 메일 리스트
			List<Info> myMailList = m_MailMap[category].m_CategoryMails;
			List<MailInfo> newMailList = mails.ToList();

			// Drops every received mail whose OID is already cached, so a repeated page adds
			// nothing twice.
			for (int myInfo = 0; myInfo < myMailList.Count; myInfo++)
			{
				// Drop any received mail whose OID is already held.
				newMailList.RemoveAll(x => x.OID == myMailList[myInfo].m_Info.OID);
			}

			for (int newInfo = 0; newInfo < newMailList.Count; newInfo++)
			{
				Info info = new Info();
				info.m_nPageNo = pageNo;
				info.m_Info=newMailList[newInfo];
				// Inserting at Count appends, which keeps the mails in the order they were
				// received.
				m_MailMap[category].m_CategoryMails.Insert(m_MailMap[category].m_CategoryMails.Count, info);
			}
		}
	}
}
