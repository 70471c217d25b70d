namespace ZenriMex
{
	/// <summary>
	/// A recommended friend as kept on the device (XMLDataMgr), with whether the player has already
	/// played with them.
	/// </summary>
	public class RecommendFriendSaveInfo
	{
		public bool m_isUsed;
		public long m_FriendOID;
		public string m_Name;
		public int m_SummonsID;
		public int m_SummonsExp;
		public byte m_SummonsReinforce;
		public byte m_SummonsSkillUp;
		public long m_LoginTimeTick;
	}
}
