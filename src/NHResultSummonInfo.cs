/*
 * Holds one summon's result: level, experience rate and two flags.
 */
using UnityEngine;

public class NHResultSummonInfo
{
	public	int		summonID;
	public	int		level;
	public	float	expRate;
	public	bool	friendshipAcquired;
	public	bool	levelUp;
}
