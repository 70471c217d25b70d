/*
 * Holds one result reward: its type, id, count and event flag.
 */
using UnityEngine;
using ZenriMex;

public class NHResultRewardInfo
{
	public	eRewardType	type;
	public	int			id;
	public	int			count;
	public	bool		eventReward;
}
