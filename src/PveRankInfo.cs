/// <summary>
/// Holds a previous rank, current rank and clear time, set together by SetRankInfo.
/// </summary>
public struct PveRankInfo
{
	public int PrevRanking;
	public int CurrRanking;
	public int ClearTime;

	public void SetRankInfo(int PrevRanking, int CurrRanking, int ClearTime)
	{
		this.PrevRanking = PrevRanking;
		this.CurrRanking = CurrRanking;
		this.ClearTime = ClearTime;
	}
}
