// 고유스텟 강화정보 테이블
public class DataReinforce
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/Reinforce.txt";

	public readonly int Rank;
	public readonly int OverReinforceLevel;
	public readonly int ReinforceGrade;
	public readonly int MaxReinforceEXP;
	/// <summary>
	/// Four per-stat values for attack, defense, HP and critical; nothing in this class reads or
	/// combines them.
	/// </summary>
	public readonly int StatMulti_ATK;
	public readonly int StatMulti_DEF;
	public readonly int StatMulti_HP;
	public readonly int StatMulti_CRI;
}
