/// <summary>
/// Names of effect prefabs, used both as PrefabPool keys and as file names.
/// </summary>
public class EffectFrendlyName
{
	/// <summary>Player skill effects (Prefab/FX/PlayerSkill).</summary>
	public static class PLAYEREFFECT
	{
		public const string SUMMON_APPEAR = "Summon_appear";
		public const string ARCHER_PROJECTILE = "Archer_Projectile";
	}
}
