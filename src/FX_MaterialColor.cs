/*
 * Animates one color property along an AnimationCurve, from the color captured at start toward
 * m_Info.m_ToColor, on this renderer or on every child renderer. Start captures the original
 * colors. With no delay, Start also starts the timer and applies frame zero; otherwise LateUpdate
 * waits out m_fDelayTime first, then passes the elapsed fraction of m_fDurationTime to
 * UpdateAnimation. Colors change by per-channel deltas against the last applied curve value, so
 * changes made elsewhere to the same color are kept. Instanced materials are collected and
 * destroyed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FX_MaterialColor : MonoBehaviour {
		
	/// <summary>
	/// Settings and working state: which RGBA channels to animate, target color, curve, captured
	/// original colors, and the last applied curve-scaled values used to compute deltas.
	/// </summary>
	[Serializable]
	public class MaterialInfo {
		public bool m_bRecursively = false;
		public bool[] m_bApplyOption = new bool[] { 
			true, 	// R
			true, 	// G
			true, 	// B
			true, 	// A
		};
		public Vector4 m_OriginalValue = new Vector4(0,0,0,0);
		public Vector4 m_ToColor = Color.white;
		public AnimationCurve m_AniCurve = new AnimationCurve();
		public Vector4 m_BeforeValue = new Vector4(0,0,0,0);
		public Vector4[] m_ChildOriginalColorValues = null;
		public Vector4[] m_ChildBeforeColorValues = null;
		
		public Rect GetEditRange() {
			return new Rect(0,-1,1,2);
		}
		/// <summary>
		/// Moves keys with times outside 0..1 onto the nearest bound, so a key at 1.4 is re-added
		/// at 1 and one at -0.2 at 0. The scan restarts at 0 after each replacement because
		/// removing and adding keys reorders them.
		/// </summary>
		public void NormalizeCurveTime(){
			int i = 0;
		    while(i < m_AniCurve.keys.Length) {
		      Keyframe key = m_AniCurve[i];
		      float minTime = Mathf.Max (0f, key.time);
		      float maxTime = Mathf.Min (1f, Mathf.Max(minTime, key.time));
		      if(maxTime != key.time) {
		        var newKey = new Keyframe(maxTime, key.value, key.inTangent, key.outTangent);
		        m_AniCurve.RemoveKey(i);
		        i = 0;
		        m_AniCurve.AddKey(newKey); 
		      }
		      else i++;
		    }
		}
	}


	/// <summary>
	/// Material instances created through .material; every one is destroyed in OnDestroy.
	/// </summary>
	[SerializeField]
	protected List<Material> m_RuntimeMaterials;

	/// <summary>
	/// Created on the first InitAnimationTimer; its GetTime value divided by m_fDurationTime gives
	/// the elapsed rate.
	/// </summary>
	protected FX_Timer m_Timer;
	protected bool m_bEndAnimation = false;
	
	public MaterialInfo m_Info;
	
	public float m_fDurationTime = 0.6f;	
	public bool m_bAutoDestruct = true;

	/// <summary>
	/// Set from GetEngineTime in Start; LateUpdate does nothing while it is 0.
	/// </summary>
	protected float m_fStartTime;
	protected float m_fElapsedRate;
	
	public float m_fDelayTime = 0.0f;
	
	// Recursively
	protected string[] m_ChildColorNames;
	protected Renderer[] m_ChildRenderers;
	
	protected string m_ColorName;
	protected Material m_MainMaterial;
	
	/// <summary>
	/// Once set, InitAnimation writes the saved colors back instead of capturing them again.
	/// </summary>
	protected bool m_bSavedOriginalValue = false;
	
	#region Methods
	
	void Start()
	{
		m_fStartTime = GetEngineTime();

		InitAnimation();
		
		// 초기화				
		if (0.0f < m_fDelayTime)
		{
			// 지연 시간이 있으면 mesh 를 일단 일시적으로 숨겨 놓는다.
			if(renderer)
			{
				// Only this object's renderer is hidden; in recursive mode, child renderers stay
				// visible during the delay.
				renderer.enabled = false;
			}
		}
		else
		{
			InitAnimationTimer();
			
			// DelayTime이 없으면 초기화 과정 강제 진행 (렌더링 에러 방지 correct)
			UpdateAnimation(0f);
		}
	}
	
	void LateUpdate()
	{
		if(m_fStartTime == 0)
			return;
		
		// This block runs only while the timer has not started and a delay is set. With start 2.0
		// and delay 0.5, the timer starts and the renderer reappears at 2.5.
		if (IsStartAnimation() == false && m_fDelayTime != 0)
		{
			// 아직 지연 시간이라면 패스
			if (GetEngineTime() < m_fStartTime + m_fDelayTime)
				return;
						
			InitAnimationTimer();
			
			if(renderer)
				renderer.enabled = true;
		}
		
		float fTimer = m_Timer.GetTime();
		// With zero duration the raw timer value is used as the rate, and UpdateAnimation's end
		// check is skipped; with duration 0.6 and timer 0.3, the rate is 0.5.
		float fElapsedRate = fTimer;
		
		// 보간 시간이 0이면 즉시 끝내고 루프는 동작 되면 안되기 때문에 체크한다.      
		if (0.0f != m_fDurationTime)
			fElapsedRate = fTimer / m_fDurationTime;
				
		UpdateAnimation(fElapsedRate);
	}
	
	#endregion
	
	void InitAnimation()
	{
		m_fElapsedRate = 0;
		
		// Recursively
		if (m_Info.m_bRecursively == true)
		{
			if (m_ChildRenderers == null)
			{
				// Includes this object's own renderer and inactive children, and is cached after
				// the first call.
				m_ChildRenderers = this.transform.GetComponentsInChildren<Renderer>(true);
				m_ChildColorNames = new string[m_ChildRenderers.Length];
			}
			
			m_Info.m_ChildOriginalColorValues = new Vector4[m_ChildRenderers.Length];
			m_Info.m_ChildBeforeColorValues = new Vector4[m_ChildRenderers.Length];
			
			for (int i = 0; i < m_ChildRenderers.Length; ++i)
			{
				Renderer child = m_ChildRenderers[i];
				// The name is looked up on sharedMaterial, so renderers without a matching color
				// property get no material instance.
				m_ChildColorNames[i] = GetMaterialColorName(child.sharedMaterial);
				
				if(m_ChildColorNames[i] != null)
				{
					// Reading .material creates an instance, so it is registered for destruction.
					AddRuntimeMaterial(child.material); // 종료시 삭제 할 instance material 에 추가
					if(!m_bSavedOriginalValue)
						m_Info.m_ChildOriginalColorValues[i] = child.material.GetColor(m_ChildColorNames[i]);
					else
						child.material.SetColor(m_ChildColorNames[i], m_Info.m_ChildOriginalColorValues[i]);	
				}
				
				// Zeroed so that the first update's delta equals the full curve-scaled difference.
				m_Info.m_ChildBeforeColorValues[i] = Vector4.zero;
			}
		}
		else if (renderer != null)
		{
			m_ColorName = GetMaterialColorName(renderer.sharedMaterial);
			if(m_ColorName != null)
			{
				if(!m_bSavedOriginalValue)
					m_Info.m_OriginalValue = renderer.material.GetColor(m_ColorName);
				else
					renderer.material.SetColor(m_ColorName, m_Info.m_OriginalValue);	
			}
			
			m_Info.m_BeforeValue = Vector4.zero;
		}
		
		m_bSavedOriginalValue = true;
	}

	void UpdateAnimation(float fElapsedRate)
	{
		m_fElapsedRate = fElapsedRate;
		
		// A curve from (0,0) to (1,1) gives 0.5 at rate 0.5.
		float fValue = m_Info.m_AniCurve.Evaluate(m_fElapsedRate);
		
		// Recursively
		if (m_Info.m_bRecursively == true)
		{
			if (m_ChildColorNames == null || m_ChildColorNames.Length < 0)
				return;
			
			for (int i = 0; i < m_ChildColorNames.Length; ++i)
			{
				if(m_ChildColorNames[i] != null && m_ChildRenderers[i] != null)
					SetChildMaterialColor( m_Info, fValue, i);
			}
		}
		else
		{
			if (renderer != null && m_ColorName != null)
			{
				if(m_MainMaterial == null)
				{
					m_MainMaterial = renderer.material;
					AddRuntimeMaterial(m_MainMaterial); // 종료시 삭제 할 instance material 에 추가
				}
				
				// Going from (1,0,0,1) to white gives a diff of (0,1,1,0). At curve value 0.5, G
				// gets +0.5; at 0.8 on the next frame, only the +0.3 change is added.
				Color fDiff = (m_Info.m_ToColor - m_Info.m_OriginalValue);

				Color mCurrColor = m_MainMaterial.GetColor(m_ColorName);			
				
				for (int i = 0; i < 4; i++)
				{
					mCurrColor[i] += GetNextValue(m_Info, i, fDiff[i] * fValue);	
				}

				m_MainMaterial.SetColor(m_ColorName, mCurrColor);				
			}

		}
		
		// Past rate 1 the end flag is set once, and with m_bAutoDestruct the GameObject is
		// destroyed, which runs OnDestroy's material cleanup.
		if (0.0f != m_fDurationTime && 1.0f < m_fElapsedRate)
		{
			// 애니메이션 종료
			if (false == IsEndAnimation())
				OnEndAnimation();
			
			if (m_bAutoDestruct)
				DestroyObject(gameObject);
		}
	}
	
	/// <summary>
	/// Returns the first of the three names the material has, in this fixed order, or null for a
	/// null material or when none match; callers skip renderers whose name is null.
	/// </summary>
	public string GetMaterialColorName(Material mat)
	{
		string[] nameArray = {"_Color", "_TintColor", "_EmisColor"};
		
		if ( mat != null)
		{
			for( int i=0; i<nameArray.Length; i++ )
			{
				if(mat.HasProperty(nameArray[i]))
				{
					return nameArray[i];
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Never returns exactly 0, because LateUpdate treats 0 in m_fStartTime as not yet started.
	/// </summary>
	public float GetEngineTime()
	{
		if (0.0f == Time.time)
			return 0.000001f;
		
		return Time.time;
	}
	
	public bool IsStartAnimation()
	{
		return (m_Timer != null && true == m_Timer.IsEnable());
	}

	public bool IsEndAnimation()
	{
		return m_bEndAnimation;
	}
	
	/// <summary>
	/// Restarts the timer from zero and clears the end flag, so the animation can end again.
	/// </summary>
	protected void InitAnimationTimer()
	{
		if(m_Timer == null)
			m_Timer = new FX_Timer();
		
		m_bEndAnimation = false;
		
		m_Timer.Start();
	}
		
	/// <summary>
	/// Applies the same delta scheme as the single-renderer path; arrayIndex must match the order
	/// of m_ChildRenderers.
	/// </summary>
	void SetChildMaterialColor(MaterialInfo curveInfo, float fValue, int arrayIndex)
	{
		Color fDiff = (curveInfo.m_ToColor - curveInfo.m_ChildOriginalColorValues[arrayIndex]);
		Color mCurrColor = m_ChildRenderers[arrayIndex].material.GetColor(m_ChildColorNames[arrayIndex]);

		for (int i = 0; i < 4; i++)
		{
			mCurrColor[i] += GetChildNextColorValue(curveInfo, i, fDiff[i] * fValue, arrayIndex);
		}

		m_ChildRenderers[arrayIndex].material.SetColor(m_ChildColorNames[arrayIndex], mCurrColor);				
	}
	
	/// <summary>
	/// Returns how far this channel's curve-scaled value moved since the last call and stores the
	/// new value; disabled channels return 0. nIndex 0 to 3 is R, G, B, A.
	/// </summary>
	float GetChildNextColorValue(MaterialInfo curveInfo, int nIndex, float fValue, int arrayIndex)
	{
		// 적용여부
		if (curveInfo.m_bApplyOption[nIndex])
		{
			float fReturnValue = fValue - curveInfo.m_ChildBeforeColorValues[arrayIndex][nIndex];
			curveInfo.m_ChildBeforeColorValues[arrayIndex][nIndex] = fValue;
			return fReturnValue;
		}
		
		return 0;
	}	
	
	/// <summary>
	/// Duplicates are skipped, so each instance is destroyed only once.
	/// </summary>
	protected void AddRuntimeMaterial(Material addMaterial)
	{
		if (null == m_RuntimeMaterials)
			m_RuntimeMaterials = new List<Material>();
		
		if (false == m_RuntimeMaterials.Contains(addMaterial))
			m_RuntimeMaterials.Add(addMaterial);
	}

	protected virtual void OnDestroy()
	{
		if (null != m_RuntimeMaterials)
		{
			foreach (Material mat in m_RuntimeMaterials)
				Destroy(mat);

			m_RuntimeMaterials = null;
		}
	}

	/// <summary>
	/// Works like GetChildNextColorValue but uses the single-renderer m_BeforeValue.
	/// </summary>
	float GetNextValue(MaterialInfo curveInfo, int nIndex, float fValue)
	{
		// 적용여부
		if (curveInfo.m_bApplyOption[nIndex])
		{
			float fReturnValue = fValue - curveInfo.m_BeforeValue[nIndex];
			curveInfo.m_BeforeValue[nIndex] = fValue;
			return fReturnValue;
		}
		
		return 0;
	}
	
	// 애니매이션이 끝났을때		
	protected void OnEndAnimation()
	{
		m_bEndAnimation = true;
	}
}
