/*
 * A chest NPC that opens on its first hit. Damage outside the Die state runs the base handling and
 * marks the chest open, and in a single-player game the chest dies at once. In multiplayer,
 * non-hosts follow the host's state through message 102 and mark the chest open when told to die.
 */
using UnityEngine;

public class TreasureBox : Npc
{
    #region Field

    [HideInInspector]
    public bool m_bOpen = false; 
    #endregion

    #region Unity Location Free Method

    protected override void Awake()
    {
        base.Awake();

        AddState(eActorStateID.Idle, new TreasureBoxIdle());
        AddState(eActorStateID.Die, new TreasureBoxDieState());
    }

    protected override void Start()
    {
        base.Start();
    }
    #endregion

    public override void Damaged(ref int damage, uint attackerID, byte iAType, ZenriMex.eElement DmgEle, ref int ChangedDmg, ZenriMex.eDamageType DmgType, bool bSkipAnim = false)
    {
        if (CurStateID == eActorStateID.Die)
            return;
        
        base.Damaged(ref damage, attackerID, iAType, DmgEle, ref ChangedDmg, DmgType, bSkipAnim);
        m_bOpen = true;

        if (!ZenriMex.ZenriMexMgr.isMultiGame)
            Death();
    }

    /// <summary>
    /// bBlend is not passed on; after the base call, the clip is always started with Play.
    /// </summary>
    public override void PlayAnimationByName(string AnimName, bool bBlend= false )
    {
        base.PlayAnimationByName(AnimName);
        animation.Play(AnimName);
    }

    [ZenriMex.SRFC(102)]
    private void SyncStateForBox(int StateID, object[] StateParam)
    {
        // Hosts ignore this message; only other peers apply it.
        if (ZenriMex.ZenriMexMgr.IsHost)
            return;

        eActorStateID rcvStateID = (eActorStateID)StateID;
        switch (rcvStateID)
        {
            case eActorStateID.Idle:
                break;
            case eActorStateID.Die:
                m_bOpen = true;
                break;
        }

        ChangeState(rcvStateID);
    }
}
