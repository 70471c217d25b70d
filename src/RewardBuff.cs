/*
 * Base for buffs that change Exp and Gold by reference in OnReward; length starts at zero.
 */
using ProtoData;

public abstract class RewardBuff : LengthBuf {
    public abstract void OnReward(ref int Exp, ref int Gold);

    public RewardBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_BuffLenth = 0;
    }

    protected override void OnBufEnd() {
    }
}
