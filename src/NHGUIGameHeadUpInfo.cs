/*
 * Head-up display over an actor: floating damage, heal and buff numbers spawned from the GUI pool,
 * plus an HP bar with a trailing bar and fade-out. SetOwner records the owner's team and, when a
 * game controller exists, picks the friendly or enemy bar sprite; the same team check picks damage
 * colors. While enabled, two coroutines run: one releases queued buff texts one per 0.2 seconds,
 * the other follows HP each frame, slides the trailing bar over 0.4 seconds, then fades the bar
 * after 2 seconds. OnEnable starts both coroutines and OnDisable stops them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using ZenriMex;

using bool_string = System.Collections.Generic.KeyValuePair<bool, string>;

//-----------------------------------------------------------------------------
public class NHGUIGameHeadUpInfo : NHGUIHeadUpInfo
{
	//-----------------------------------------------------------------------------
	public struct sBuffTextInfo
	{
		/// <summary>
		/// One queued buff line; buff true picks the buff colors, false the debuff colors.
		/// </summary>
		public string text;
		public bool buff;
	}

	//-----------------------------------------------------------------------------
	public GameObject rootObject;
	public GameObject hitDamagePrefab = null;
	public GameObject criticalHitDamagePrefab = null;
	public GameObject skillHitDamagePrefab = null;
	public GameObject buffTextPrefab = null;
	public GameObject hpBarObject;
	public UISlider hpBarSlider;
	public UISlider fakeHPBarSlider;
	public UISprite ourTeamHPBarSprite;
	public UISprite oppositeTeamHPBarSprite;
	public Color ourTeamDamageColor;
	public Color ourTeamCriticalDamageColor;
	public Color oppositeTeamDamageColor;
	public Color oppositeTeamCriticalDamageColor;
	public Color healSkillDamageColor;
	public Color buffColor;
	public Color buffEffectColor;
	public Color debuffColor;
	public Color debuffEffectColor;

	//-----------------------------------------------------------------------------
	protected NHGUIFollowTarget uiFollowTarget;
	protected eTeamID ownerTeamIDType;
	protected eTeamID playerTeamIDType;
	protected TweenAlpha[] hpBarTweenAlphas;
	protected bool hpBarVisible;
	protected bool alwaysShow = false;
	/// <summary>
	/// Drained one entry per 0.2-second tick, so a burst of five texts takes about one second to
	/// appear.
	/// </summary>
	protected Queue<sBuffTextInfo> buffTextInfoQueue = new Queue<sBuffTextInfo>();
	/// <summary>
	/// Slider value just before the latest HP change; the trailing bar slides from here to the new
	/// value.
	/// </summary>
	protected float prevHPRate = 1.0f;

	//-----------------------------------------------------------------------------
	private void Awake()
	{
		if (hpBarObject != null)
		{
			hpBarTweenAlphas = hpBarObject.GetComponentsInChildren<TweenAlpha>();
			for (int i = 0; i < hpBarTweenAlphas.Length; ++i)
			{
				// Fades stay off until the show timer in UpdatingHPBar starts them.
				hpBarTweenAlphas[i].enabled = false;
				
				if (i == 0)
				{
					// Only the first fade's finish is hooked, so the bar is deactivated when that
					// one ends, whatever the others are doing.
					EventDelegate.Add(hpBarTweenAlphas[i].onFinished, OnHPBarTweenAlphaFinished);
				}
			}

			hpBarObject.SetActive(false);
		}
		
		if (fakeHPBarSlider != null)
		{
			// 지연 미터기는 노출이 변화로 그 값을 설정 할 수 없다.
			// 이 변화는 그것을 숨기지 않고 전체 애니메이션을 통해 가도록하다.
			fakeHPBarSlider.gameObject.SetActive(true);
		}

		uiFollowTarget = GetComponent<NHGUIFollowTarget>();
	}

	//-----------------------------------------------------------------------------
	private void Start()
	{
		if (alwaysShow && (hpBarObject != null))
		{
			hpBarObject.SetActive(true);
		}
	}

	//-----------------------------------------------------------------------------
	private void OnEnable()
	{
		if (uiFollowTarget != null)
		{
			uiFollowTarget.enabled = true;
		}

		rootObject.SetActive(true);
		// Started by name so that StopCoroutine with the same name in OnDisable can stop them.
		StartCoroutine("UpdatingBuffText");
		StartCoroutine("UpdatingHPBar");

		if (alwaysShow && (hpBarObject != null))
		{
			hpBarObject.SetActive(true);
		}
	}

	//-----------------------------------------------------------------------------
	private void OnDisable()
	{
		if (uiFollowTarget != null)
		{
			uiFollowTarget.enabled = false;
		}

		rootObject.SetActive(false);
		StopCoroutine("UpdatingBuffText");
		hpBarObject.SetActive(false);
		StopCoroutine("UpdatingHPBar");
		// The trailing bar is snapped to the real value so a later enable does not resume a
		// half-finished slide.
		fakeHPBarSlider.value = hpBarSlider.value;
	}

	//-----------------------------------------------------------------------------
	public override void SetOwner(Actor owner)
	{
		base.SetOwner(owner);
		this.ownerTeamIDType = owner.teamID;

		if (NHGameController.Instance != null)
		{
			this.playerTeamIDType = NHGameController.Instance.CharacterTeamIDType;

			// Without a game controller the sprites stay as they are and playerTeamIDType keeps
			// its default value for the color choice.
			if (this.ownerTeamIDType == this.playerTeamIDType)
			{
				ourTeamHPBarSprite.gameObject.SetActive(true);
				oppositeTeamHPBarSprite.gameObject.SetActive(false);
				hpBarSlider.foregroundWidget = ourTeamHPBarSprite;
			}
			else
			{
				ourTeamHPBarSprite.gameObject.SetActive(false);
				oppositeTeamHPBarSprite.gameObject.SetActive(true);
				hpBarSlider.foregroundWidget = oppositeTeamHPBarSprite;
			}
		}
	}

	//-----------------------------------------------------------------------------
	public override void ShowHitDamageAmount(float amount, AttackType attackType)
	{
		if (uiFollowTarget != null)
		{
			// Visible인 경우에만 피격 데미지를 그릴 수 있도록 한다.
			if (!uiFollowTarget.GetVisible())
			{
				return;
			}
		}

		GameObject hitDamageObject = null;
		UILabel hitDamageText = null;

		var color = Color.white;

		GameObject prefab = null;

		// Attack types not listed leave prefab null and show nothing; skill hits reuse the
		// normal-hit colors.
		switch (attackType)
		{
			case AttackType.AttackType_Normal:
				{
					prefab = hitDamagePrefab;

					if (ownerTeamIDType == playerTeamIDType)
					{
						color = ourTeamDamageColor;
					}
					else
					{
						color = oppositeTeamDamageColor;
					}
				}
				break;

			case AttackType.AttackType_Critical:
				{
					prefab = criticalHitDamagePrefab;

					if (ownerTeamIDType == playerTeamIDType)
					{
						color = ourTeamCriticalDamageColor;
					}
					else
					{
						color = oppositeTeamCriticalDamageColor;
					}
				}
				break;

			case AttackType.AttackType_Skill:
				{
					prefab = skillHitDamagePrefab;

					if (ownerTeamIDType == playerTeamIDType)
					{
						color = ourTeamDamageColor;
					}
					else
					{
						color = oppositeTeamDamageColor;
					}
				}
				break;
		}

		if (prefab != null)
		{
			// Spawned under this HUD's parent with a one-time world position copy, so the number
			// stays where the hit happened and does not follow this HUD's later movement.
			hitDamageObject = NHGUIElement.Spawn(transform.parent.gameObject, prefab);
			
			if (hitDamageObject != null)
			{
				hitDamageObject.transform.position = transform.position;
				
				hitDamageText = hitDamageObject.GetComponentInChildren<UILabel>();
				if (hitDamageText != null)
				{
					hitDamageText.color = color;
					// The amount is rounded for display, e.g. 99.6 shows as "100".
					hitDamageText.text = Mathf.RoundToInt(amount).ToString();
				}
			}
		}
	}
	
	//-----------------------------------------------------------------------------
	public override void ShowHealDamageAmount(float amount)
	{
		if (uiFollowTarget != null)
		{
			// Visible인 경우에만 피격 데미지를 그릴 수 있도록 한다.
			if (!uiFollowTarget.GetVisible())
			{
				return;
			}
		}
		
		GameObject hitDamageObject = null;
		UILabel hitDamageText = null;
		
		var color = healSkillDamageColor;
		
		// Heals reuse the skill-hit prefab; only the color differs.
		GameObject prefab = skillHitDamagePrefab;
		
		if (prefab != null)
		{
			hitDamageObject = NHGUIElement.Spawn(transform.parent.gameObject, prefab);
			
			if (hitDamageObject != null)
			{
				hitDamageObject.transform.position = transform.position;
				
				hitDamageText = hitDamageObject.GetComponentInChildren<UILabel>();
				if (hitDamageText != null)
				{
					hitDamageText.color = color;
					hitDamageText.text = Mathf.RoundToInt(amount).ToString();
				}
			}
		}
	}

	//-----------------------------------------------------------------------------
	public override void ShowBuffText(string text, bool buff)
	{
		// Null text or a missing prefab is dropped, never queued.
		if ((text == null) || (buffTextPrefab == null))
		{
			return;
		}

		sBuffTextInfo buffTextInfo;
		buffTextInfo.text = text;
		buffTextInfo.buff = buff;
		buffTextInfoQueue.Enqueue(buffTextInfo);
	}

	//-----------------------------------------------------------------------------
	IEnumerator UpdatingBuffText()
	{
		while (enabled)
		{
			UpdateBuffText();

			yield return new WaitForSeconds(0.2f);
		}
	}

	//-----------------------------------------------------------------------------
	void UpdateBuffText()
	{
		// One entry per tick; the rest wait for later ticks.
		if (buffTextInfoQueue.Count > 0)
		{
			sBuffTextInfo buffTextInfo = buffTextInfoQueue.Dequeue();

			GameObject buffTextObject = NHGUIElement.Spawn(transform.parent.gameObject, buffTextPrefab);

			if (buffTextObject != null)
			{
				buffTextObject.transform.position = transform.position;
				UILabel buffText = buffTextObject.GetComponentInChildren<UILabel>();

				if (buffText != null)
				{
					buffText.text = buffTextInfo.text;
					if (buffTextInfo.buff)
					{
						buffText.color = buffColor;
						buffText.effectColor = buffEffectColor;
					}
					else
					{
						buffText.color = debuffColor;
						buffText.effectColor = debuffEffectColor;
					}
				}
			}
		}
	}

	//--------------------------------------------------------------------------
	IEnumerator UpdatingHPBar()
	{
		// -1 marks a timer as idle in both timers; any other value is seconds elapsed.
		float hpBarTime = -1f;
		float hpBarTimeConst = 0.4f;

		float hpBarShowTime = -1f;
		float hpBarShowTimeConst = 2.0f;

		while (enabled)
		{
			if (!alwaysShow)
			{
				if (!hpBarVisible)
				{
					// While hidden, both timers reset every frame, so a pending slide or fade is
					// dropped.
					hpBarTime = -1f;
					hpBarShowTime = -1f;

					yield return null;
					continue;
				}
			}

			if (owner != null)
			{
				// 체력변화에 따른 HP슬라이더 제어.
				float tempHPRate = 0f;
				if (owner.HP != 0)
				{
					// Example: 30 of 120 HP gives 0.25; a zero max HP gives 0 instead of dividing
					// by zero.
					tempHPRate = (float)owner.NowHP / (float)owner.HP;
				}

				if (hpBarSlider.value != tempHPRate)
				{
					// A change restarts the slide, cancels any pending fade, shows the bar and
					// rewinds running fades to full opacity.
					prevHPRate = hpBarSlider.value;
					hpBarSlider.value = tempHPRate;

					hpBarTime = 0f;
					hpBarShowTime = -1f;
					hpBarObject.SetActive(true);
					for (int i = 0; i < hpBarTweenAlphas.Length; ++i)
					{
						hpBarTweenAlphas[i].ResetToBeginning();
						hpBarTweenAlphas[i].enabled = false;
					}
				}
				
				// 지연 미터기 슬라이더
				if (hpBarTime != -1f)
				{
					hpBarTime += Time.deltaTime;
					if (hpBarTime >= hpBarTimeConst)
					{
						fakeHPBarSlider.value = hpBarSlider.value;
						hpBarTime = -1f;

						if (!alwaysShow)
						{
							// A living owner starts the 2-second show timer; for a dead one it
							// starts at the limit, so the check below fades the bar this same
							// frame.
							if (owner.CurStateID != eActorStateID.Die)
							{
								hpBarShowTime = 0f;
							}
							else
							{
								// 캐릭터가 죽었다면 보여지는 시간은 0이 되어야한다.
								hpBarShowTime = hpBarShowTimeConst;
							}
						}
					}
					else
					{
						// Example: from 1.0 to 0.25 at 0.2 of 0.4 seconds gives t = 0.5, so the
						// trailing bar shows 0.625.
						fakeHPBarSlider.value = Mathf.Lerp(prevHPRate, hpBarSlider.value, hpBarTime / hpBarTimeConst);
					}
				}

				// 체력바가 보여지는 시간을 늘린다. 일정 시간이 되면 Alpha Animation을 적용한다.
				if (hpBarShowTime != -1f)
				{
					hpBarShowTime += Time.deltaTime;
					// The bar has stayed up 2 seconds since the slide ended, so every fade is
					// restarted from the beginning.
					if (hpBarShowTime >= hpBarShowTimeConst)
					{
						for (int i = 0; i < hpBarTweenAlphas.Length; ++i)
						{
							hpBarTweenAlphas[i].ResetToBeginning();
							hpBarTweenAlphas[i].PlayForward();
						}
						hpBarShowTime = -1f;
					}
				}
			}

			yield return null;
		}
	}

	//-----------------------------------------------------------------------------
	private void OnHPBarTweenAlphaFinished()
	{
		// Hooked to the first fade's finish in Awake.
		hpBarObject.SetActive(false);
	}

	//-----------------------------------------------------------------------------
	public override void EnableHPBar(bool enable)
	{
		// Sets the bar directly, without touching the timers in UpdatingHPBar.
		hpBarObject.SetActive(enable);
	}
	
	//-----------------------------------------------------------------------------
	public override void SetHPBarVisible(bool visible)
	{
		// Ignored for a dead or zero-HP owner, so hpBarVisible keeps its previous value.
		if (owner.CurStateID == eActorStateID.Die || owner.NowHP == 0)
		{
			return;
		}

		hpBarVisible = visible;

		//  숨겨질 때는 바로 값을 0으로 만든다.
		if (!hpBarVisible)
		{
			float hpValue = 0f;
			if (owner.HP != 0)
			{
				hpValue = (float)owner.NowHP / (float)owner.HP;
			}
			// Setting the slider now means the coroutine sees no change later, so hidden HP
			// changes do not replay as a slide when the bar is shown again.
			hpBarSlider.value = hpValue;
			
			hpBarObject.SetActive(false);
		}
	}
}
