/*
 * Animates reinforcement. The target summon's icon and one icon per material are placed over the
 * screen positions of the given transforms. Each material icon then flies along a random curved
 * path into the target while an animation and a particle effect play. Icons are pooled in a list
 * and reused between shows, and Init hides them all and resets the result ID before each show.
 * SetResultFunc opens the preview for the resulting summon unless one is already visible, and
 * closes this popup when that preview finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

public class NHPopup_SummonReinforceAnim : NHGUIPopup<NHPopup_SummonReinforceAnim>
{
	public Animation	uiReinforceAnim;
	public GameObject	uiGoSlotParent;
	public GameObject	uiGoSlotPrefab;

	List<NHGUIItem_SummonReinfroceIcon>	m_uiMaterialIcon = new List<NHGUIItem_SummonReinfroceIcon>();
	private NHGUIItem_SummonReinfroceIcon m_uiTargetIcon = null;

	GameObject uiGoParticle;

	GameObject m_uiParticle;

	UIRoot	_root = null;
	Camera _rootCam = null;

	ulong	m_uResultOID = 0;

	protected new void Awake()
	{
		base.Awake();
	}

	void Init()
	{
		// 루트 정보
		if (_root == null)
		{
			_root = GetComponentInParent<UIRoot>();
		}
		if( _rootCam == null )
		{
			// Needs this popup to sit under a UIRoot; _root is used below to convert world
			// positions into its local space.
			_rootCam = _root.GetComponentInChildren<Camera>();
		}

		if( m_uiTargetIcon != null )
		{
			m_uiTargetIcon.cachedGameObject.SetActive(false);
		}

		m_uiMaterialIcon.ForEach(x=>{
			x.cachedGameObject.SetActive(false);
		});

		m_uResultOID = 0;

	}

	private void OnDisable()
	{
		if( m_uiParticle != null )
		{
			UnityEngine.Object.Destroy(m_uiParticle);
		}
		m_uiParticle = null;
	}

	void ShowWindow(Transform targetTrans, int kind_id, Transform[] materialTrans, int[] material_id, ulong result_OID)
	{
		Init();

		if( m_uiTargetIcon == null )
		{
			m_uiTargetIcon = NGUITools.AddChild(uiGoSlotParent, uiGoSlotPrefab).GetComponent<NHGUIItem_SummonReinfroceIcon>();
		}
		m_uiTargetIcon.SetSummonIcon(kind_id);
		m_uiTargetIcon.transform.localPosition = _root.transform.InverseTransformPoint(targetTrans.position) + new Vector3(0, 20, 0);
		m_uiTargetIcon.cachedGameObject.SetActive(true);

		if( uiGoParticle == null )
		{
			uiGoParticle = NHCommonUtils.AttachParticleObject(gameObject, "SUMMON_REINFORCE");
		}

		// material_id is indexed alongside materialTrans, so it must have at least as many
		// entries.
		int i=0, cnt= materialTrans.Length;
		for(; i<cnt; i++)
		{
			// The pool only grows, and extra icons from a larger earlier show stay hidden by Init.
			if( m_uiMaterialIcon.Count <= i )
			{
				NHGUIItem_SummonReinfroceIcon o = NGUITools.AddChild(uiGoSlotParent, uiGoSlotPrefab).GetComponent<NHGUIItem_SummonReinfroceIcon>();
				m_uiMaterialIcon.Add(o);
			}
			m_uiMaterialIcon[i].SetSummonIcon(material_id[i]);      
			m_uiMaterialIcon[i].transform.localPosition = _root.transform.InverseTransformPoint(materialTrans[i].transform.position) + new Vector3(0, 20, 0);
			m_uiMaterialIcon[i].cachedGameObject.SetActive(true);

			// Integer Random.Range excludes its upper bound, so a path has 5 or 6 points. The last
			// two are fixed: one at an offset of (55, -55) from the start and one at the target
			// icon.
			Vector3[] points= new Vector3[UnityEngine.Random.Range(5,7)];
			Vector3 uiStartPoint = m_uiMaterialIcon[i].transform.localPosition;
			points[0] = uiStartPoint;
			for(byte j=0; j<points.Length-1; j++)
				points[j] = uiStartPoint + new Vector3(UnityEngine.Random.Range(-50f,50f), UnityEngine.Random.Range(-50f,50f));
			points[points.Length-2] = uiStartPoint + new Vector3(55f,-55f);
			points[points.Length-1] = m_uiTargetIcon.transform.localPosition;

            Holoville.HOTween.Plugins.PlugVector3Path uiPlug = new Holoville.HOTween.Plugins.PlugVector3Path(points, Holoville.HOTween.EaseType.EaseInCirc, Holoville.HOTween.PathType.Curved);
			// Durations shrink with the index. With 3 materials they are 2.18, 1.98 and 1.78
			// seconds, so the later icons arrive first.
			Holoville.HOTween.HOTween.To (m_uiMaterialIcon[i].transform, 2.0f + materialTrans.Length * 0.06f - (i*0.2f), 
			                              new Holoville.HOTween.TweenParms()
			                              .Prop("localPosition", uiPlug.LookAt(m_uiMaterialIcon[i].transform)));
			// Started once per material, so with no materials it is not played.
			uiReinforceAnim.Play();
		}

		m_uiParticle = Instantiate( uiGoParticle, m_uiTargetIcon.transform.position, Quaternion.identity ) as GameObject;

		m_uResultOID = result_OID;
    }

	void SetResultFunc()
	{		
		SummonsInven summonInven = ArdorServer.MyUser.SummonInven;
		Summons s = summonInven.FindSummons(m_uResultOID);

		if (s == null)
			return;
		
		if (NHGUIPopup<NHPopup_SummonPreview>.isVisible == false)
			NHGUIPopup<NHPopup_SummonPreview>.Action.Show(new object[]{s, NHPopup_SummonPreview.eCallType.Inven}).OnFinished(OnCancel);

	}

	void SetPopupEndFunc()
	{
		OnCancel();
	}

}
