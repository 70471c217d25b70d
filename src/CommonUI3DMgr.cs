/*
 * Singleton that creates, reuses and tears down CommonUI3DGroup instances for UI screens and loads
 * the models they show. Character3DFunc and Boss3DFunc resolve a prefab name, load it from the
 * project resource path or from the UI_Animation asset bundle, instantiate it and hand it to a
 * group's SetViewPort. Groups live in m_Group, and the other public methods look up a caller's
 * group there by instance ID and do nothing for unknown groups. Creation methods return null until
 * UIStateMachine.StaticUIMachine exists, since the group template comes from it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class CommonUI3DMgr : SingletonUtil<CommonUI3DMgr> {

	/// <summary>
	/// Shared builder, cleared by setting Length to 0 before use; only the boss asset path uses it.
	/// </summary>
	static private StringBuilder m_StrBuilder = new StringBuilder();
	
	public override void Init ()
	{

	}

	GameObject m_3DObject;
	List<CommonUI3DGroup> m_Group = new List<CommonUI3DGroup>();
	int m_GroupSerial = 0;
	Dictionary<int, CommonUI3DGroup> m_GroupDic = new Dictionary<int, CommonUI3DGroup>();

	/// <summary>
	/// Caches the group template from the UI state machine once it exists; each creation method
	/// calls this first.
	/// </summary>
	void Initialize()
	{
		if( null == UIStateMachine.StaticUIMachine )
		{
			return;
		}

		if( null == m_3DObject )
		{
			m_3DObject = UIStateMachine.StaticUIMachine.UI3DGroupObj;
		}
	}

	/// <summary>
	/// Returns the passed group when it is in m_Group, matched by instance ID; otherwise, including
	/// for null or an already removed group, it instantiates a new one from the template and
	/// registers it.
	/// </summary>
	CommonUI3DGroup CreateGroup( CommonUI3DGroup group )
	{
		CommonUI3DGroup _retGroup = null;
		if(group != null)
		{
			_retGroup = m_Group.Find(x => x.GetInstanceID().Equals(group.GetInstanceID()));
		}
		if ((group == null) || (_retGroup == null))
		{
			_retGroup = (UnityEngine.Object.Instantiate(m_3DObject, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<CommonUI3DGroup>();
			// Each new group is offset two units along x by its creation order, so their cameras do not see
			// each other's models.
			_retGroup.transform.localPosition = new Vector3(m_GroupSerial*2, 0, 0);
			// Never decremented, so a removed group's slot stays unused and offsets keep growing.
			m_GroupSerial++;
			m_Group.Add(_retGroup);
		}
		
		return _retGroup;
	}

	public CommonUI3DGroup Character3DFunc( CommonUI3DGroup group, ZenriMex.eCharacterKind _kind, Transform topLeft, Transform bottomRight, float dulration = 0.0f, int itemid = 0)
	{
		if( null == UIStateMachine.StaticUIMachine )
		{
			return null;
		}
		Initialize();
		StringBuilder _strBuilder = new StringBuilder();
		_strBuilder.Remove(0, _strBuilder.Length);

		string strChangePrefabName = string.Empty;
		// An item whose costume name is not "0" overrides the kind, so costume X gives "X_UI";
		// otherwise, for itemid 0 and Wizard, the name is "Wizard_UI".
		if (itemid > 0)
		{
			ProtoData.ItemProtoInfo _itemInfo = ProtoData.ItemProto.GetItemInfo(itemid);
			if (_itemInfo.m_CostumeName != "0")
			{
				strChangePrefabName = _itemInfo.m_CostumeName+ "_UI";
			}
		}

		if (strChangePrefabName == string.Empty)
		{
			switch (_kind)
			{
				case ZenriMex.eCharacterKind.Fighter: strChangePrefabName = "Fighter_UI";	break;
				case ZenriMex.eCharacterKind.Wizard:  strChangePrefabName = "Wizard_UI";	break;
				case ZenriMex.eCharacterKind.Archer:  strChangePrefabName = "Archer_UI";	break;
			}
		}

		GameObject pObj = null;
		GameObject Anim = null;
		// Without bundles the prefab is read from the project path; with them it is loaded by name
		// from the UI_Animation asset bundle.
		if (!BundleDownLoader.isUseBundle)
		{
			_strBuilder.AppendFormat( cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/Animtion/{0}.prefab", strChangePrefabName );
			pObj = (cPersistData.Instance.WrapperLoadAssetAtPath(_strBuilder.ToString(),typeof(GameObject)) as GameObject);
		}
		else
		{
			AssetBundle __ab = BundleDownLoader.GetBundleFromFile("UI_Animation.assetBundle");
			pObj = (__ab.Load(strChangePrefabName, typeof(GameObject)) as GameObject);
		}
		// Spawned at the manager's position, then SetViewPort reparents and places it.
		Anim = (UnityEngine.Object.Instantiate(pObj, transform.position, Quaternion.identity) as GameObject);

		CommonUI3DGroup _retGroup = CreateGroup(group);
		// No camera is passed, so the group overlays the UI root camera.
		_retGroup.SetViewPort(Anim, topLeft, bottomRight, null, dulration);

		return _retGroup;
	}

	public CommonUI3DGroup Boss3DFunc( CommonUI3DGroup group, int _monsterID, Transform topLeft, Transform bottomRight, Camera _camera = null, float dulration = 0.0f )
	{
		if( null == UIStateMachine.StaticUIMachine )
		{
			return null;
		}
		Initialize();
		StringBuilder _strBuilder = new StringBuilder();
		// The id is zero-padded to five digits, so 42 gives "Monster_00042_UI".
		_strBuilder.AppendFormat("Monster_{0}_UI", string.Format("{0:00000}",_monsterID ) );

		GameObject pObj = null;
		if (BundleDownLoader.isUseBundle)
		{
			AssetBundle __ab = BundleDownLoader.GetBundleFromFile("UI_Animation.assetBundle");
			pObj = (__ab.Load(_strBuilder.ToString(), typeof(GameObject)) as GameObject);
		}
		else
		{
			m_StrBuilder.Length = 0;
			m_StrBuilder.AppendFormat( cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/Animtion/Monster_{0}_UI.prefab", (string.Format("{0:00000}",_monsterID ) ) );
			pObj = (cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(),typeof(GameObject)) as GameObject);
		}

		// A missing boss prefab returns null without creating or touching a group.
		if (pObj == null)
			return null;

		GameObject Anim = (UnityEngine.Object.Instantiate(pObj, transform.position, Quaternion.identity) as GameObject);
		// The boss model is instantiated and passed to SetViewPort, so the returned group shows it.
		BundleDownLoader._refresh_shader(Anim);
		CommonUI3DGroup _retGroup = CreateGroup(group);
		// Unlike Character3DFunc, the caller may choose the camera to overlay.
		_retGroup.SetViewPort(Anim, topLeft, bottomRight, _camera, dulration);

		return _retGroup;
	}

	public CommonUI3DGroup Summon3DFunc()
	{
		if( null == UIStateMachine.StaticUIMachine )
		{
			return null;
		}
		Initialize();

		return null;
	}

	public void PlayAnimClip( CommonUI3DGroup _group, string clipName, WrapMode warp = WrapMode.Loop )
	{
		if( _group == null )
			return;

		// Only groups registered here and currently active are forwarded.
		CommonUI3DGroup _retGroup = m_Group.Find(x => x.GetInstanceID() == _group.GetInstanceID());
		if (_retGroup == null || !_retGroup.gameObject.activeSelf)
			return;

		_retGroup.SetAnimClipPlay(clipName, warp);
	}

	public void PlayAnimBleding( CommonUI3DGroup _group, string clipName, WrapMode warp = WrapMode.Loop )
	{
		if( _group == null )
			return;

		CommonUI3DGroup _retGroup = m_Group.Find(x => x.GetInstanceID() == _group.GetInstanceID());
		if (_retGroup == null || !_retGroup.gameObject.activeSelf)
			return;

		// Crossfades from the current clip instead of cutting to it.
		_retGroup.SetAnimBledingPlay(clipName, warp);
	}

	public void Rotate3DFunc( CommonUI3DGroup _group, Quaternion _rotate )
	{
		if( _group == null )
			return;

		CommonUI3DGroup _retGroup = m_Group.Find(x => x.GetInstanceID() == _group.GetInstanceID());
		if (_retGroup == null || !_retGroup.gameObject.activeSelf)
			return;

		// The rotation adds to the model's current one.
		_retGroup.SetViewRotate(_rotate);
	}

	public void UnActiveFunc( CommonUI3DGroup _group )
	{
		if( _group == null )
			return;

		CommonUI3DGroup _retGroup = m_Group.Find(x => x.GetInstanceID() == _group.GetInstanceID());
		if( _retGroup == null )
			return;

		// The group stays registered, so passing it to a creation method later reuses it, and
		// SetViewPort reactivates it.
		NGUITools.SetActive(_retGroup.gameObject, false);
	}

	public void Remove3DGroup ( CommonUI3DGroup _group)
	{
		if( _group == null )
			return;

		CommonUI3DGroup _retGroup = m_Group.Find(x => x.GetInstanceID() == _group.GetInstanceID());
		if( _retGroup == null )
			return;

		// Taken out of the list before destruction, so later lookups no longer find it.
		m_Group.Remove(_retGroup);
		UnityEngine.Object.Destroy(_retGroup.gameObject);
	}
}
