/*
 * Relays animation events to an InGachaEffect. _CallByView destroys any particle it spawned before
 * asking for the result view, _EnableFunc closes the effect and _Sound plays its sound.
 * _Particle_1 spawns the first particle one unit forward of the first target, moves all its parts
 * to this object's layer and sets its level from the revealed grade.
 */
using UnityEngine;
using ProtoData;
using ZenriMex;

public class InGachaAnimKey : MonoBehaviour {

	public		InGachaEffect	eventGacha;

	public		Transform[]		Targets;
	public		string[]		ParticleName;
	private		FX_Gacha		m_gachaFX;
    
    #region - Process -

	public void _CallByView()
	{
		if (UIStateMachine.StaticUIMachine == null)
			return;
		
		if (m_gachaFX != null)
		{
			Destroy(m_gachaFX.gameObject);
			m_gachaFX = null;
		}
		
		if (eventGacha != null)
		{
			eventGacha.CallByResultView();
		}
	}

	public void _EnableFunc()
	{
		if (UIStateMachine.StaticUIMachine == null) 
			return;
				
		eventGacha.CloseFunc();
	}

	private void _Sound()
	{
		eventGacha.SetSoundPlay();
	}

	private void _Particle_1()
	{
		if (ParticleName[0] != null)
		{
			GameObject gObj = SingletonDontD<UIDataMgr>.Instance.GetUIParticle(ParticleName[0]);
			if (gObj == null)
			{
				return;
			}
			
			// Without a state machine the grade is the effect's own Rank; otherwise it is the
			// summon's rank or the item's table grade.
			int grade = 0;
			if(UIStateMachine.StaticUIMachine == null)
			{
				grade = eventGacha.Rank;
			}
			else if(eventGacha.eGacha == InGachaEffect.eGachaMode.Summon)
			{
				grade = eventGacha.EffectSummon.Rank;
			}
			else
			{
				ItemProtoInfo TmpItemInfo = ItemProto.GetItemInfo(eventGacha.EffectItem.KindID);
				grade = TmpItemInfo.m_Grade;

			}
			
			m_gachaFX = (Instantiate(gObj, Targets[0].position + Vector3.forward, Quaternion.identity) as GameObject).GetComponent<FX_Gacha>();
			if(m_gachaFX != null)
			{
				Transform[] TmpTR = m_gachaFX.GetComponentsInChildren<Transform>();
				for (byte i=0; i<TmpTR.Length; ++i)
				{
					TmpTR[i].gameObject.layer = gameObject.layer;
				}
				// The level is the grade minus 4, so grade 6 gives level 2.
				m_gachaFX.SetLevel(grade - 4);
			}
		}
	}

	private void _Particle_2()
	{
	}

	private void _Particle_3()
	{
	}
	#endregion
}
