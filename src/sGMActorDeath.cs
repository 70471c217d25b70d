/// <summary>
/// Carries the victim Actor as its single public field.
/// </summary>
public struct sGMActorDeath {

	public Actor	victim;
}
