/*
 * Drives the boss-room portal, which plays its open animation first. When that ends, an entry
 * portal enables its trigger and registers as the open gate. An exit portal instead reveals the
 * player facing the boss, plays its close animation and destroys itself. A local, living player
 * touching an enabled entry portal is hidden along with any summon and switched to GateOn, then
 * the gate is destroyed; isUsedGate lets this happen once.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;
using ZenriMex;


public class PvePortal : MonoBehaviour
{
	public enum EnumPortalMode
	{
		E_PORTAL_IN_BOSSROOM,
		E_PORTAL_OUT_BOSSROOM
	};

	private bool isUsedGate;         ///< 이미 포탈이 사용되었는지
	private Animation curAni;
	private EnumPortalMode m_ePortalMode;

	void Start ()
	{
		// The collider stays off until PortalInCheck sees the open animation finish, so the portal
		// can't be entered early.
		GetComponent<BoxCollider>().enabled = false;
	}

	public void RotateRevise()
	{
		//보스 방에 진입시에 카메라에 바닥과 수직으로 보이도록 교정한다.
		Camera pMainCamera = Camera.main;
		if (pMainCamera == null)
		{
			return;
		}
		
		Vector3 vDefaultRotate = transform.eulerAngles;
		// When the camera views the portal nearly side-on (a yaw difference between 70 and 110
		// degrees either way), the portal turns 30 degrees away from the 90-degree case. For a
		// difference of 85 the portal yaw gains 30, leaving a difference of 55.
		float fAngle = pMainCamera.transform.eulerAngles.y - vDefaultRotate.y;

		if (fAngle > 70f && fAngle < 110f)
		{
			if (fAngle > 90f)
			{
				vDefaultRotate.y -= 30;
			}
			else
			{
				vDefaultRotate.y += 30;
			}
		}
		else if (fAngle > -110f && fAngle < -70f)
		{
			if (fAngle > -90f)
			{
				vDefaultRotate.y -= 30;
			}
			else
			{
				vDefaultRotate.y += 30;
			}
		}

		transform.eulerAngles=vDefaultRotate;
	}

	public void SetAnimation(EnumPortalMode ePortalMode)
	{
		m_ePortalMode = ePortalMode;
		curAni = GetComponent<Animation>();
		curAni.PlayQueued("Open", QueueMode.PlayNow);

		if (ePortalMode == EnumPortalMode.E_PORTAL_IN_BOSSROOM)
		{
			StartCoroutine("PortalInCheck");
		}
		else
		{
			StartCoroutine("PortalOutCheck");
		}
		
	}

	/// <summary>
	/// 포탈과 충돌 발생
	/// </summary>
	/// <param name="col"></param>
	void OnTriggerEnter(Collider col)
	{
		if (isUsedGate)
			return;

		CharacterControl charCon = col.gameObject.GetComponent<CharacterControl>();
		// The arrow is hidden for any collider, before the player check.
		PathArrow.instance.DeActiveArrow();
		if (charCon != null && charCon.isMine && charCon.CurStateID != eActorStateID.Die)
		{
			isUsedGate = true;
			StartCoroutine("DoGateOn", charCon);
		}
	}

	IEnumerator PortalInCheck()
	{
		while (true)
		{
			if (curAni.isPlaying == false)
			{
				break;
			}
			yield return null;
		}

		curAni.PlayQueued("Idle", QueueMode.PlayNow);
		GetComponent<BoxCollider>().enabled = true;

		DungeonMgr.SetOpenGate(gameObject);
	}

	IEnumerator PortalOutCheck()
	{
		while (true)
		{
			if (curAni.isPlaying == false)
			{
				break;
			}

			yield return null;
		}

		CharacterControl charCon = Actor.ControlActor;		
		charCon.setVisible(true);
		charCon.ChangeState(eActorStateID.Idle);

        if (charCon.m_LiveSummon != null)
        {
            charCon.m_LiveSummon.SetVisible(true);
        }

        

		charCon.transform.LookAt(Actor.FindBoss().transform);

		curAni.PlayQueued("Close", QueueMode.PlayNow);

		while (true)
		{
			if (curAni.isPlaying == false)
			{
				break;
			}			
			yield return null;
		}

		DestroyObject(gameObject);
	}

	IEnumerator DoGateOn(CharacterControl chaCon)
	{
		yield return new WaitForSeconds(0.1f);
		chaCon.setVisible(false);
		chaCon.ChangeState(eActorStateID.GateOn);
        if (chaCon.m_LiveSummon != null)
        {
            chaCon.m_LiveSummon.SetVisible(false);
        }
		
		DungeonMgr.DestoryGate();
	}
}
