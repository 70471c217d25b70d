/*
 * Drives the decoration circle of a summon reinforcement view. Init hides every deco, rank, close
 * and "on" object, and caches the sprites of up to three "on" animations. SetRankAnim,
 * SetCloseAnim, SetOnAnim and SetDecoAnim each show objects and play clips chosen from a rank or
 * reinforce level. Clip names such as "STRon3" or "Star5Idle" are built in the shared m_txt
 * buffer, which is cleared before each use.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class NHGUIItem_SummonLeftCircle : MonoBehaviour
{
	public UILabel m_MaxReinlbl;

	public GameObject[] m_Deco;		//00~09 강화, 10~19 강화
	public GameObject[] m_DecoBack;

	public Animation[] m_DecoAnim;
	
	public Animation[] m_RankAnim;

	public Animation m_CloseAnim; 
	public UISprite[] m_CloseSprite;

	public Animation[] m_OnAnim; 
	private UISprite[] m_On0Sprite, m_On1Sprite, m_On2Sprite;
	
	private StringBuilder m_txt = new StringBuilder();

	public void Init()
	{            
		for (byte i = 0; i < m_Deco.Length; i++)
			NGUITools.SetActive(m_Deco[i], false);
		for (byte i = 0; i < m_DecoAnim.Length; i++)
			NGUITools.SetActive(m_DecoAnim[i].gameObject, false);
		for (byte i = 0; i < m_RankAnim.Length; i++)
			NGUITools.SetActive(m_RankAnim[i].gameObject, false);
		for (byte i = 0; i < m_CloseSprite.Length; i++)
			NGUITools.SetActive(m_CloseSprite[i].gameObject, false);
		if(m_OnAnim.Length >= 1) m_On0Sprite = m_OnAnim[0].GetComponentsInChildren<UISprite>();
		if(m_OnAnim.Length >= 2) m_On1Sprite = m_OnAnim[1].GetComponentsInChildren<UISprite>();
		if(m_OnAnim.Length >= 3) m_On2Sprite = m_OnAnim[2].GetComponentsInChildren<UISprite>();
		for (byte i = 0; i < m_OnAnim.Length; i++)
			NGUITools.SetActive(m_OnAnim[i].gameObject, false);

		if (m_MaxReinlbl != null) m_MaxReinlbl.text = string.Empty;
	}


	public void SetRankAnim(int rank, bool isPlay)
	{
		// Ranks of zero or below are ignored. Rank N uses m_RankAnim[N - 1].
		if (rank <= 0) return;
		StartCoroutine(AsyncSetRankAnim(rank, isPlay));
	}

	IEnumerator AsyncSetRankAnim (int rank, bool isPlay)
	{
		// Deactivating and then activating restarts the object. After waiting one frame, any
		// automatic play is stopped before the chosen clip runs.
		NGUITools.SetActive(m_RankAnim[rank - 1].gameObject, false);
		NGUITools.SetActive(m_RankAnim[rank - 1].gameObject, true);
		yield return new WaitForEndOfFrame ();
		m_RankAnim[rank - 1].Stop();
		
		// When playing, the default clip runs. Otherwise only rank 5 and above get an idle clip,
		// e.g. rank 5 plays "Star5Idle", and lower ranks stay stopped.
		if (isPlay)
		{
			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat("Star{0}", rank);
			
			m_RankAnim[rank - 1].Play();
		}
		else if(rank >= 5)
		{
			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat("Star{0}Idle", rank);
			
			m_RankAnim[rank - 1].Play(m_txt.ToString());
		}
	}

	public void SetCloseAnim(int reinforce, bool isPlay)
	{
		// The level is capped at 9, so reinforce 12 uses "STROpen9".
		int thisReinforce = 0;
		if (reinforce > 9) thisReinforce = 9;
		else thisReinforce = reinforce;

		if (isPlay)
		{
			for (byte i = 0; i < m_CloseSprite.Length; i++)
			{
                NGUITools.SetActive(m_CloseSprite[i].gameObject, true);
			}

			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat("STROpen{0}", thisReinforce);
			m_CloseAnim.PlayQueued(m_txt.ToString(), QueueMode.PlayNow);
		}
		else
		{
			// Without play, sprites below the level are hidden and the rest shown. Example:
			// reinforce 3 hides sprites 0 to 2.
			for (byte i = 0; i < m_CloseSprite.Length; i++)
			{
				if (i < thisReinforce)
				{
					NGUITools.SetActive(m_CloseSprite[i].gameObject, false);
				}
				else
				{
					NGUITools.SetActive(m_CloseSprite[i].gameObject, true);
				}
			}
		}
	}

	public void SetOnAnim(int reinforce, bool isPlay, bool complete = false)
	{
		// Levels are spread over three animations. Levels 1–9 play STRon1–9 on m_OnAnim[0]. Levels
		// 10–18 play STRon(level−9) on m_OnAnim[1]. Level 19 and up plays STRon9 on m_OnAnim[2].
		// Example: reinforce 12 plays "STRon3" on m_OnAnim[1].
		if (reinforce <= 0) return;

		Animation targetAnim = null;
		int thisReinforce = 0;
		if (reinforce >= 19)
		{
			thisReinforce = 9;
			targetAnim = m_OnAnim[2];

			NGUITools.SetActive(m_OnAnim[1].gameObject, true);
			// Sampling at normalizedTime 1 with the state briefly enabled poses the previous ring
			// at the last frame of STRon9 without playing it.
			AnimationState state = m_OnAnim[1]["STRon9"];
			state.enabled = true;
			state.weight = 1;
			state.normalizedTime = 1;
			m_OnAnim[1].Sample();
			state.enabled = false;
		}
		else if (reinforce > 9 && reinforce < 19)
		{
			thisReinforce = reinforce - 9;
			targetAnim = m_OnAnim[1];

			NGUITools.SetActive(m_OnAnim[0].gameObject, true);
			AnimationState state = m_OnAnim[0]["STRon9"];
			state.enabled = true;
			state.weight = 1;
			state.normalizedTime = 1;
			m_OnAnim[0].Sample();
			state.enabled = false;
		}

		else
		{
			thisReinforce = reinforce;
			targetAnim = m_OnAnim[0];
		}

		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat("STRon{0}", thisReinforce);
		NGUITools.SetActive(targetAnim.gameObject, true);
		targetAnim.PlayQueued(m_txt.ToString(), QueueMode.PlayNow);
	}

	public void SetDecoAnim(int reinforce, int fullReinforce, bool isPlay)
	{
		if (m_MaxReinlbl != null) m_MaxReinlbl.text = fullReinforce.ToString();
		// Slot 0 is used below level 10 or when there is a single deco; otherwise slot 1.
		int thisReinforce = (reinforce < 10 || this.m_Deco.Length == 1) ? 0 : 1;

		NGUITools.SetActive(this.m_Deco[thisReinforce].gameObject, true);

		// Playing hides the back object and runs the deco's default clip. Not playing shows the
		// back object and hides the animation.
		if (isPlay)
		{
			if (m_DecoBack != null)
				NGUITools.SetActive(this.m_DecoBack[thisReinforce].gameObject, false);
			if(m_DecoAnim.Length > 0)
			{
	            NGUITools.SetActive(this.m_DecoAnim[thisReinforce].gameObject, true);
				m_DecoAnim[thisReinforce].PlayQueued(this.m_DecoAnim[thisReinforce].clip.name, QueueMode.PlayNow);

			}
		}
		else
		{
			// With only one deco, the back object falls back to slot 0; m_Deco above uses
			// the same index.
			if (this.m_Deco.Length == 1) thisReinforce = 0;

			if (m_DecoBack != null)
				NGUITools.SetActive(this.m_DecoBack[thisReinforce].gameObject, true);
			if(m_DecoAnim.Length > 0)
			    NGUITools.SetActive(this.m_DecoAnim[thisReinforce].gameObject, false);
		}
	}
}
