/*
 * Plays a level-up banner: SetLvUp halves the object's scale, writes the level and hides it, then
 * OpneAnim shows it 0.25 s later with particles and opening clips. Timed invokes switch to looping
 * idle clips and start a fade that ends by destroying the object. Anims needs three entries,
 * matched index by index with OpenClip and IdleClip.
 */
using UnityEngine;
using System.Collections;

public class InGameClearLvUp : MonoBehaviour {

	public UILabel LvText;
	
	public Animation[] Anims;
	public AnimationClip[] OpenClip;
	public AnimationClip[] IdleClip;
	
	private UIWidget m_Widget;
	
	public GameObject	Particle_Open;
	public GameObject	Particle_Loop;

	private GameObject	m_paticleOpen;
	private GameObject	m_paticleLoop;


	public void SetLvUp(int Lv)
	{
		if(m_Widget == null)
		{
			// FadeOutFunc reads m_Widget, so SetLvUp must run before the fade.
			m_Widget	= GetComponent<UIWidget>();
		}

		transform.localScale	= new Vector3(0.5f,0.5f,0.5f);
		
		LvText.text				= Lv.ToString();
		
		NGUITools.SetActive(gameObject, false);
		
		Invoke("OpneAnim", 0.25f);
	}
	
	void OpneAnim()
	{
		NGUITools.SetActive(gameObject, true);


		if(Particle_Open != null)
		{
			m_paticleOpen			= Instantiate(Particle_Open,transform.position,transform.rotation) as GameObject;
			Transform[] childs		= m_paticleOpen.GetComponentsInChildren<Transform>();
			for(byte i=0; i<childs.Length; ++i)
			{
				// Every child of the spawned copy takes this object's layer so the same camera
				// renders it.
				childs[i].gameObject.layer	= gameObject.layer;
			}

			m_paticleOpen.transform.parent	= null;
		}

		for(byte i=0; i<Anims.Length; ++i)
		{
			Anims[i].PlayQueued(OpenClip[i].name, QueueMode.PlayNow);
		}
		
		// The body idle and the fade both start when the first opening clip ends; the wing idle
		// follows the second clip's length.
		Invoke("IdleAnim", Anims[0][OpenClip[0].name].length);
		Invoke("IdleWingAnim", Anims[1][OpenClip[1].name].length);
		
		Invoke("FadeOut", Anims[0][OpenClip[0].name].length);
	}
	
	void IdleAnim()
	{
		Anims[0][IdleClip[0].name].wrapMode	= WrapMode.Loop;
		Anims[0].PlayQueued(IdleClip[0].name, QueueMode.PlayNow);

		if(Particle_Loop != null)
		{
			m_paticleLoop			= Instantiate(Particle_Loop,transform.position,transform.rotation) as GameObject;
			Transform[] childs		= m_paticleLoop.GetComponentsInChildren<Transform>();
			for(byte i=0; i<childs.Length; ++i)
			{
				childs[i].gameObject.layer	= gameObject.layer;
			}

			m_paticleLoop.transform.parent	= null;
		}
	}
	
	void IdleWingAnim()
	{
		Anims[1][IdleClip[1].name].wrapMode	= WrapMode.Loop;
		Anims[1].PlayQueued(IdleClip[1].name, QueueMode.PlayNow);
		
		Anims[2][IdleClip[2].name].wrapMode	= WrapMode.Loop;
		Anims[2].PlayQueued(IdleClip[2].name, QueueMode.PlayNow);
	}
	
	void FadeOut()
	{
		StartCoroutine("FadeOutFunc");
	}
	
	IEnumerator FadeOutFunc()
	{
		float passT = 1.0f;
		yield return new WaitForSeconds(3.0f);
		// Alpha drops by 3 per second from 1, reaching 0 after about 0.33 s; the loop ends near -1
		// after about 0.67 s.
		while(passT >= -1.0f){
			m_Widget.alpha = passT;

			passT -= Time.deltaTime * 3f;

			// 이펙트 꺼야해요 이펙트가 계속 움직여요
			if(passT > 0.5f)
			{
				if(m_paticleOpen != null)
				{
					Destroy(m_paticleOpen);
				}

				if(m_paticleLoop != null)
				{
					Destroy(m_paticleLoop);
				}
			}

			yield return null;
		}

		Destroy(gameObject);
	}
	
	void ExitFunc()
	{
	}
}
