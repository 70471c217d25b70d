/// <summary>
/// Groups string constants for animation names by actor kind: player characters, summons, monsters
/// and the SummonSM set. Several values repeat across groups, such as "Idle", "Die" and
/// "AttackA01", so equal names resolve to the same string whichever class is used.
/// </summary>
public class NHAnimationName
{
	public class PC
	{
		public const string Idle = "Idle";

		public const string AttackA01 = "AttackA01";
		public const string AttackB01 = "AttackB01";
		public const string AttackB02 = "AttackB02";
		public const string AttackC01 = "AttackC01";
		public const string AttackD01 = "AttackD01";
		public const string AttackD02 = "AttackD02";

		public const string Die = "Die";

		public const string Knockback01 = "Knockback01";

		public const string Appear = "Appear";
		public const string Getup = "Getup";

		public const string Damage = "Damage";

		public const string Roll = "Roll";

		public const string Run = "Run";

		public const string Skill01 = "Skill01";

		public const string Stun = "Stun";

		public const string Victory01 = "Victory01";
		public const string Victory02 = "Victory02";

		//Archer
		public const string AttackArrowA01 = "AttackArrowA01";
		public const string AttackArrowB01 = "AttackArrowB01";
		public const string AttackArrowC01 = "AttackArrowC01";
		public const string AttackArrowD01 = "AttackArrowD01";

		/// <summary>
		/// These names are facial or talking expressions listed with the player's combat clips.
		/// </summary>
		public const string Talk = "Talk"; 
		public const string Smile = "Smile"; 
		public const string Think = "Think"; 
		public const string Shame = "Shame"; 
		public const string Angry = "Angry"; 



	}

	public class Summon
	{
		//Status
		public const string GeneratePre = "Generate_pre";
		/// <summary>
		/// Unlike the other groups, these values contain an underscore and a lowercase suffix, so
		/// their text differs from the constant names.
		/// </summary>
		public const string GenerateAct = "Generate_act";


	}


	public class Monster
	{
		//Status
		public const string AttackA01 = "AttackA01";
		/// <summary>
		/// Monster attacks are numbered within letter A up to three, while the player has A01 only.
		/// </summary>
		public const string AttackA02 = "AttackA02";
		public const string AttackA03 = "AttackA03";

		public const string AttackB01 = "AttackB01";

		public const string Die = "Die";

		public const string Knockback01 = "Knockback01";
		public const string Knockback02 = "Knockback02";
		public const string Knockback03 = "Knockback03";

		public const string Appear = "Appear";
		public const string Getup = "Getup";

		public const string Damage = "Damage";

		public const string Idle = "Idle";

		public const string Ready = "Ready";

		public const string Run = "Run";

		public const string Skill01 = "Skill01";
		public const string Skill02 = "Skill02";
		public const string Skill03 = "Skill03";
		public const string Skill04 = "Skill04";

		public const string Stun = "Stun";
	}

    public class SummonSM
    {
        /// <summary>
        /// All values here are lowercase, and string comparison is case-sensitive, so they will not
        /// match capitalized names.
        /// </summary>
        public const string Intro = "intro";
        public const string Loop = "loop";
        public const string Out = "out";
    }
}
