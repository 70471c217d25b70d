/*
 * A treasure box that, in PVE games, gives each actor who hits it a random passive buff after the
 * base damage handling. Hits are ignored once the box is in its Die state.
 */
using UnityEngine;
using ZenriMex;

public class PveBuffBox : TreasureBox
{
	
	public PveBuffBox()
	{
		
	}
	
	protected override void	Awake()
	{
		base.Awake();

	}
	
	
	protected override void	Start()
	{
		base.Start();	
	}
	
	public override void	Damaged(ref int damage, System.UInt32 attackerID, byte iAType, ZenriMex.eElement DmgEle, ref int ChangedDmg, ZenriMex.eDamageType DmgType, bool bSkipAnim = false)
	{	
		if (CurStateID == eActorStateID.Die)
			return;
			
		// Base handling runs before the buff, so the hit that kills the box still grants one.
		base.Damaged(ref damage, attackerID, iAType, DmgEle, ref ChangedDmg, DmgType, bSkipAnim);	
	
		if(ZenriMex.ZenriMexMgr.gameOpenType == eGameOpenType.PVE)
		{
			Actor temp = Actor.FIndActor(attackerID);
			
			if(temp)
			{
				short 	nPvePasv	= ProtoData.PvePasvProto.GetRandomPasv();
			
				// A zero result from GetRandomPasv means no buff is added for this hit.
				if(nPvePasv != 0)
					temp.AddBuff(nPvePasv, Buff.MakeBuffID(), false, false, this);
			}
		}
    }
}
