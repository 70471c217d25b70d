/*
 * Fires m_EndCount delayed projectiles from random points on the upper half of a radius-5 sphere
 * around the attacker's centre. Only points more than 120 degrees away from the direction to the
 * target are kept. UpdateFrame draws points until enough pass, pops a projectile from the GameMgr
 * pool (or the PvpMgr pool in PVP) and staggers their delays by m_Interval. Unlike the other
 * skills here, it has no owner or host check.
 */
using UnityEngine;
using ProtoData;
using ZenriMex;

public class SkillRandomProjectile : Skill
{
    private int m_NowCount = 0;
    private int m_EndCount = 0;
    private float m_Interval = 0f;
    private uint m_Seed = 0;
    private Vector3 m_TargetPos;


    public SkillRandomProjectile() { }

    protected override void    CameraEventStart() { }
    protected override void    CameraEventEnd() { }
    
    public override	float    Init(Actor aUser, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
        base.Init(aUser, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);

        m_EndCount = info.m_optionValue[0];
        // The option is in milliseconds. A value of 250 gives 0.25 s, so the first projectile
        // waits 0.25 s, the second 0.5 s, and so on.
        m_Interval = info.m_optionValue[1] / 1000f;
        m_NowCount = 0;

        // Reseeds Unity's shared generator from the attacker's uid plus a counter that this
        // instance raises on each Init, so the drawn points depend only on those two values.
        m_Seed++;
        Random.seed = (int)(attacker.uid + m_Seed);

        if (aTarget != null)
            m_TargetPos = aTarget.myTransform.position;
        else
            m_TargetPos = aUser.myTransform.position + aUser.myTransform.forward;
        
        return 0f;
    }

    public override bool UpdateFrame(float deltaTime)
    {
        float delayTime = 0f;
        const float fAngle = 120f;
        const float rad = (Mathf.PI / 180.0f) * fAngle;
        float cosLimit = Mathf.Cos(rad);

        // When the target lies at the centre or too steeply above it, no upper-half direction can
        // meet the angle test, so the attacker's horizontal forward is used as the reference instead.
        Vector3 toTarget = (m_TargetPos - attacker.CenterPosition).normalized;
        if (toTarget == Vector3.zero || (toTarget.y > 0f && toTarget.y * toTarget.y >= 1f - cosLimit * cosLimit))
        {
            toTarget = attacker.myTransform.forward;
            toTarget.y = 0f;
            toTarget.Normalize();
        }

        for (; ; )
        {
        	Vector3 targetPos = Random.onUnitSphere;
            targetPos *= 5f;
            if (targetPos.y < 0)
                targetPos.y *= -1.0f;
        
            float dot = 0f;
            dot = Vector3.Dot(toTarget, ((attacker.CenterPosition + targetPos) - attacker.CenterPosition).normalized);

            // cosLimit is cos 120°, about -0.5. A dot of -0.7 passes, while -0.3 sends the loop
            // back for another point.
            if (dot < 0f && dot < cosLimit)		//내적은 두 벡터 사이의 각도가 둔각일 때, 즉 90도 이상일 때 음수가 된다.
            {
            	m_NowCount++;
            
                ProjectileDelayInduce projectile = null;
                if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
                    projectile = GameMgr.Instance.projectileDelayInducePool.pop();
                else
                    projectile = PvpMgr.Instance.projectileDelayInducePool.pop();

                projectile.gameObject.SetActive(true);

                projectile.m_Trans.rotation = attacker.myTransform.rotation;
                delayTime += m_Interval;

	            projectile.InitProjectile(attacker, attacker.CenterPosition + targetPos, info.m_ProjectileID, skillID, m_SlotNo, delayTime, m_bCri);
                
                if (m_NowCount >= m_EndCount)
                    break;
            }
        }
        
        return false;
    }
}
