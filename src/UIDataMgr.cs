/*
 * Loads and caches the UI's atlases, textures, particle prefabs and summon animations in a
 * singleton. Each asset comes either from a project path through cPersistData or, when
 * BundleDownLoader.isUseBundle is set, from a downloaded asset bundle. Each getter checks its
 * cache, loads on a miss and stores the result. In bundle mode most getters also register the
 * bundle they used in m_BundleList under an eBundleListType key. The matching Free methods act
 * only when cPersistData reports low memory: they drop the cached references, force a collection,
 * then call AssetBundleFree to unload the registered bundle and unused assets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SmoothMoves;

public class UIDataMgr : SingletonDontD<UIDataMgr>
{
	/// <summary>
	/// Keys for m_BundleList. NullVal is the only value below SummonIcon, and AddBundleList,
	/// DelBundleList and GetBundleList reject it. GetMapDitherTexture also uses WorldMapTexture,
	/// WorldMapDitherTexture and any other value to pick one of its three caches.
	/// </summary>
	public enum eBundleListType
	{
		NullVal,
		SummonIcon,
		SkillIcon,
		NPCALLAtlas,
		LimitStoreAtlas,
		CostumeAtlas,
		QuestAtlas,
		ItemAtlas,
		StoreAtlas,
		NPCFaceAtlas,
		WorldMapTexture,
		WorldMapDitherTexture,
		PveTexture,
		UILoadingAtlas,
		UIParticle,
		NPCALLTexture,		
		Mercury,
		RankIcon,
		JewelAtals,
		TypeEnd,
	}

	UIAtlas m_ItemAtlas;
	UIAtlas m_JewelAtlas;
	UIAtlas m_JewelAtlas02;
	UIAtlas m_StoreAtlas;
	UIAtlas m_SkillAtlas;
	UIAtlas m_EventAtlas;
	UIAtlas m_QusetAtlas;
	UIAtlas m_MercuryAtlas;
	UIAtlas m_UILoadingAtlas;
	UIAtlas m_NPCFaceAtlas;
	UIAtlas m_LimitStoreAtlas;
	UIAtlas m_RankAtlas;
	
	Material m_NPCAllMaterial;
	
	/// <summary>
	/// Clone made by GetSummonIllustBone whose animation was returned to the caller; DeleteBone
	/// destroys it on the next call or when the scheduled invoke fires.
	/// </summary>
	GameObject m_CurrentObj = null;
	
	/// <summary>
	/// Maps a summon sprite name to the sheet number, 1 to 4, that holds it, so later lookups skip
	/// the sprite search. Entries are only added for sheet numbers that SetSummonIconAtlas has
	/// already placed in m_SummonIcon.
	/// </summary>
	Dictionary<string, int> m_SummonIconAtlasID = new Dictionary<string, int>();
	/// <summary>
	/// Summon icon sheets by number 1 to 4. A sheet is added only once it has been found to hold a
	/// requested sprite.
	/// </summary>
	Dictionary<int, UIAtlas > m_SummonIcon = new Dictionary<int, UIAtlas>();
	Dictionary<int, Texture2D > m_SummonTexture = new Dictionary<int, Texture2D>();
	Dictionary<int, Texture > m_summonIllust = new Dictionary<int, Texture>();
	
	Dictionary<string, GameObject> m_Particles = new Dictionary<string, GameObject>();
	
	Dictionary<string, Texture2D > m_NPCAllTexture = new Dictionary<string, Texture2D>();

	/// <summary>
	/// Bundles registered by the getters, one per type. Several types can point at the same bundle
	/// object, for example the atlases loaded from UI_AtlasIcon.assetBundle.
	/// </summary>
	Dictionary<eBundleListType, AssetBundle> m_BundleList = new Dictionary<eBundleListType, AssetBundle>();

	/// <summary>
	/// World map, dither map and PVE textures, keyed by the caller's idx rather than by asset name.
	/// </summary>
	Dictionary<int, Texture> m_WorldMap = new Dictionary<int, Texture>();
	Dictionary<int, Texture> m_WorldDitherMap = new Dictionary<int, Texture>();
	Dictionary<int, Texture> m_PveMap = new Dictionary<int, Texture>();
	
	Dictionary<int, UIAtlas> m_CostumeAtlasDic = new Dictionary<int, UIAtlas>();
	
	/// <summary>
	/// Scratch buffer for asset paths and names. Each loader empties it before building a path and
	/// uses the result right away.
	/// </summary>
	StringBuilder m_txt = new StringBuilder();
	
	//remove asssetbundle
	List<eBundleListType> nullKeyName = new List<eBundleListType>();

    public UIDataMgr()
	{
		
	}

    /// <summary>
    /// Drops the cached references and clears the caches without unloading any bundle; m_BundleList
    /// is left as it is.
    /// </summary>
    public void Release()
	{
		m_SummonIconAtlasID.Clear();
		m_JewelAtlas = null;
		m_JewelAtlas02 = null;
		m_UILoadingAtlas = null;
		m_CurrentObj = null;
		m_SummonIcon.Clear();
		m_SummonTexture.Clear();
		m_summonIllust.Clear();
		m_Particles.Clear();
		m_NPCAllTexture.Clear();
		m_ItemAtlas = null;
		m_StoreAtlas = null;
		m_SkillAtlas = null;
		m_EventAtlas = null;
		m_QusetAtlas = null;
		m_CostumeAtlasDic.Clear();
		m_NPCFaceAtlas = null;
		m_LimitStoreAtlas = null;
		m_RankAtlas = null;
		m_MercuryAtlas = null;

		m_WorldMap.Clear();
		m_PveMap.Clear();
		m_WorldDitherMap.Clear();
		m_NPCAllTexture.Clear();
		m_NPCAllMaterial = null;
    }

	/// <summary>
	/// Keeps the first bundle registered for a type. Later calls for the same type, null bundles
	/// and NullVal are ignored.
	/// </summary>
	public void AddBundleList(eBundleListType blt, AssetBundle ab)
	{
		if(blt < eBundleListType.SummonIcon || ab == null)
			return;
		
		if(!m_BundleList.ContainsKey(blt))
		{
			m_BundleList.Add(blt, ab);
		}
	}

	/// <summary>
	/// Removes the entry for one type, then sweeps out any entries whose bundles no longer exist.
	/// </summary>
	public void DelBundleList(eBundleListType blt)
	{
		if(blt < eBundleListType.SummonIcon || m_BundleList.Count == 0)
			return;
		
		if(m_BundleList.ContainsKey(blt))
		{
			m_BundleList.Remove(blt);
		}

		DelNullBundleList();
	}

	/// <summary>
	/// Unity objects that were unloaded or destroyed compare equal to null, so this drops entries
	/// for other types that shared a bundle just unloaded through one key. Keys are gathered first
	/// because a Dictionary cannot be changed while it is being enumerated.
	/// </summary>
	public void DelNullBundleList()
	{
		nullKeyName.Clear();
		foreach(KeyValuePair<eBundleListType, AssetBundle> iter in m_BundleList)
		{
			if(iter.Value == null)
			{
				nullKeyName.Add(iter.Key);
			}
		}
		
		for(int i = 0;i<nullKeyName.Count;i++)
		{
			if(m_BundleList.ContainsKey(nullKeyName[i]))
			{
				m_BundleList.Remove(nullKeyName[i]);
			}
		}
	}

	/// <summary>
	/// Returns null for NullVal, for an empty list or for a type with no bundle registered.
	/// </summary>
	public AssetBundle GetBundleList(eBundleListType blt)
	{
		if(blt < eBundleListType.SummonIcon || m_BundleList.Count == 0)
			return null;
		
		if(m_BundleList.ContainsKey(blt))
		{
			return m_BundleList[blt];
		}
		return null;
	}
	
	public UIAtlas GetSummonIconAtals(string name)
	{
		GameObject obj = null;
		UIAtlas comp = null;
		for(byte i = 0;i<4; i++)
		{
			
			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/SummonFace/SummonIcon_00{0}.prefab", i + 1);
			obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
			
			comp = obj.GetComponent<UIAtlas>();
			UISpriteData t = comp.GetSprite(name);
			if(t != null)
			{
			}
		}
		return null;
	}
	
	/// <summary>
	/// Resolves summon idx to its proto entry, then finds which of the four icon sheets holds the
	/// sprite named by File1. It first tries only the sheet derived from idx and, if that fails,
	/// scans all sheets. A found sheet number is remembered per sprite name. Returns null when the
	/// summon is unknown.
	/// </summary>
	public UIAtlas GetSummonIconAtlas(int idx)
	{
		ProtoData.SummonsProtoInfo spi = ProtoData.SummonsProto.GetSummonsInfo(idx);
		if(spi == null)
			return null;
		int iconNO = 0;
		if(m_SummonIconAtlasID.ContainsKey(spi.File1))
		{
			iconNO = m_SummonIconAtlasID[spi.File1];
		}
		else
		{
			iconNO = SetSummonIconAtlas(idx, spi.File1);
			if(iconNO > -1)
			{
				m_SummonIconAtlasID.Add(spi.File1, iconNO);
			}
			else
			{
				// Retry with -1 so SetSummonIconAtlas tries sheets 1 to 4 in order instead of only
				// the one derived from idx.
				iconNO = SetSummonIconAtlas(-1, spi.File1);
				if(iconNO > -1)
				{
					m_SummonIconAtlasID.Add(spi.File1, iconNO);
				}
			}
		}
		// No sheet holds the sprite: no atlas, as for an unknown summon.
		if(iconNO < 0)
			return null;
		// The sheet number came from the map or from SetSummonIconAtlas, which only returns
		// numbers it has placed in m_SummonIcon.
		return m_SummonIcon[iconNO];
	}
	
	/// <summary>
	/// Returns the sheet number 1 to 4 whose atlas holds sprite name, loading and caching sheets as
	/// needed, or -1 when none is found.
	/// </summary>
	int SetSummonIconAtlas(int idx, string name)
	{
		UIAtlas comp = null;
		GameObject obj = null;
		// With idx -1 every sheet is tried; otherwise only sheet (idx-1)/100+1. For example, idx
		// 250 gives 249/100+1 = 3. Idx 450 gives 5, which matches no sheet, so the method returns
		// -1.
		int localIdx = idx <= -1 ? -1 : (idx-1)/100 + 1;
		for(byte i = 0; i<4; i++)
		{
			// In targeted mode every sheet except the derived one is skipped.
			if(idx > -1 && localIdx != i + 1)
			{
				continue;
			}
			
			localIdx = i + 1;
			// A cached sheet without the sprite falls through to the next sheet without being
			// reloaded.
			if(m_SummonIcon.ContainsKey(localIdx))
			{
				if(m_SummonIcon[localIdx].GetSprite(name) != null)
				{
					return localIdx;
				}
			}
			else
			{
				// Path mode loads from the AtlasIcon/Summon folder. Bundle mode loads
				// SummonIcon_001 to SummonIcon_004 from UI_AtlasIcon.assetBundle without adding it
				// to m_BundleList.
				if(!BundleDownLoader.isUseBundle)
				{
					m_txt.Remove(0, m_txt.Length);
					m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/AtlasIcon/Summon/SummonIcon_00{0}.prefab", localIdx);
					obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
				}
				else
				{
					AssetBundle ab = BundleDownLoader.GetBundleFromFile("UI_AtlasIcon.assetBundle");
					obj = ab.Load("SummonIcon_00" + localIdx, typeof(GameObject)) as GameObject;
				}
				
				if(obj != null)
				{
					comp = obj.GetComponent<UIAtlas>();
				}
				
				// A sheet that loaded but does not hold the sprite is not cached. The loop then
				// moves on to the next sheet.
				if(comp == null)
				{
					return -1;
				}
				
				if(comp.GetSprite(name) == null)
				{
					continue;
				}
				
				m_SummonIcon.Add(localIdx, comp);
				
				return localIdx;
			}
		}
		return -1;
	}

	/// <summary>
	/// Under low memory, drops the summon icon sheets and their sprite-to-sheet map together, so
	/// the map cannot point at a dropped sheet.
	/// </summary>
	public void SummonIconBundleFree()
	{
		if(m_SummonIcon.Count > 0 && cPersistData.Instance.IsLowMemory())
		{
			m_SummonIconAtlasID.Clear();
			m_SummonIcon.Clear();
			m_SummonIcon = null;
		}
		
		if(m_SummonTexture.Count > 0 && cPersistData.Instance.IsLowMemory())
		{
			m_SummonTexture.Clear();
			m_SummonTexture = null;
		}

		if(cPersistData.Instance.IsLowMemory())
		{
			System.GC.Collect();
			// Dictionaries set to null above are recreated after the collection, so later lookups
			// find them empty.
			if(m_SummonIcon == null)
				m_SummonIcon = new Dictionary<int, UIAtlas>();
			
			if(m_SummonTexture == null)
				m_SummonTexture = new Dictionary<int, Texture2D>();
		}
	}

	public void AssetBundleFree(eBundleListType type, string bundleName)
	{
		// Does nothing outside bundle mode or when memory is not low.
		if(!BundleDownLoader.isUseBundle)
			return;

		if(!cPersistData.Instance.IsLowMemory())
			return;

		AssetBundle ab = GetBundleList(type);
		if(ab != null)
		{
			// Unload(false) keeps assets that other caches still hold. Assets with no remaining
			// references are released below, so each caller drops its cached references first.
			ab.Unload(false);
			Resources.UnloadUnusedAssets();
			DelBundleList(type);
		}
		
		// The download manager's record for bundleName is removed whether or not a bundle was
		// registered for type.
		bool showLog = DownloadManager.Instance.RemoveSucceedRequest(bundleName);
	}
	
	byte[] ReadPngFile(string path)
	{
		FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
		BinaryReader binaryReader = new BinaryReader(fileStream);
		byte[] bl = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
		binaryReader.Close();
		return bl;
	}

	#region SummonIllust
	/// <summary>
	/// Returns the animation for summon key, loaded from the prefab named Sum_ plus the key padded
	/// to five digits, so key 123 gives Sum_00123. Any clone left from the previous call is
	/// destroyed first.
	/// </summary>
	public BoneAnimation GetSummonIllustBone(int key)
	{
		DeleteBone();
		
		StringBuilder str = new StringBuilder();
		str.AppendFormat("Sum_{0}", String.Format("{0:00000}",key));
		
		// Prefabs are grouped 20 per folder, numbered from 1. Key 123 gives the integer quotient
		// 123/20 = 6 before CeilToInt, plus 1 = folder 7; key 120 divides evenly and gives folder
		// 6.
		int n1 = 0;
		if( key%20 == 0)
		{
			n1 = key/20;
		}
		else
		{
			n1 = Mathf.CeilToInt(key/20)+1;
		}
		
		GameObject obj = null;
		if(!BundleDownLoader.isUseBundle)
		{
			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/AnimationPrefabs/{0}/{1}.prefab", n1, str.ToString());
			obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
		}
		else
		{
			// Bundle mode asks BundleDownLoader which bundle holds this animation name. If no
			// bundle is returned, obj stays null and the method returns null.
			string bundleName = BundleDownLoader.GetSumAnimBundleName(str.ToString());
			AssetBundle ab = BundleDownLoader.GetBundleFromFile(bundleName);
			if(ab != null)
			{
				obj = ab.Load(str.ToString(), typeof(GameObject)) as GameObject;
			}
		}
		
		if(obj != null)
		{
			// A prefab with BoneAnimation on its root is returned as it is, without instantiating.
			BoneAnimation ba = obj.GetComponent<BoneAnimation>();
			if(ba != null)
			{
				return ba;
			}
			else
			{
				// Otherwise the prefab is instantiated so its ChangeSummonIllurMaterial can hand
				// over m_Anims.
				GameObject clone = GameObject.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
				ChangeSummonIllurMaterial cLoader = clone.GetComponent<ChangeSummonIllurMaterial>();
				if(cLoader != null)
				{
					ba = cLoader.m_Anims;
				}
				
				if(ba != null)
				{
					// The returned animation belongs to the clone. The clone is destroyed 0.1
					// seconds later by the invoked DeleteBone, or sooner by the next call.
					m_CurrentObj = clone;
					
					Invoke("DeleteBone", 0.1f);
					return ba;
				}
			}
		}
		
		return null;
	}
	
	void DeleteBone()
	{
		if(m_CurrentObj != null)
		{
			NGUITools.Destroy(m_CurrentObj.gameObject);
		}
	}
	#endregion
	
	#region Costume
	/// <summary>
	/// Costume icons sit 15 per sheet. Idx 1 to 15 give key 0 (Icon_Costume) and 16 to 30 give key
	/// 1 (Icon_Costume02); any higher key loads Icon_Costume03. Idx 50 gives 49/15 = 3, which is
	/// cached apart from key 2. Idx 0 gives -1/15 = 0, since C# division truncates toward zero.
	/// </summary>
	public UIAtlas GetCostumeAtlas(int idx)
	{
		int i = (int)(idx - 1)/15;
		if(m_CostumeAtlasDic.ContainsKey(i))
		{
			return m_CostumeAtlasDic[i];
		}
		GameObject obj = null;
		
		if(!BundleDownLoader.isUseBundle)
		{
			m_txt.Remove(0, m_txt.Length);
			if(i == 0)
			{
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/AtlasIcon/Costume/Icon_Costume.prefab");
			}
			else if(i == 1)
			{
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/AtlasIcon/Costume/Icon_Costume02.prefab");
			}
			else
			{
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/AtlasIcon/Costume/Icon_Costume03.prefab");
			}
			obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
		}
		else
		{
			AssetBundle ab = BundleDownLoader.GetBundleFromFile("UI_AtlasIcon.assetBundle");
			if(i == 0)
			{
				obj = ab.Load("Icon_Costume", typeof(GameObject)) as GameObject;
			}
			else if(i == 1)
			{
				obj = ab.Load("Icon_Costume02", typeof(GameObject)) as GameObject;
			}
			else
			{
				obj = ab.Load("Icon_Costume03", typeof(GameObject)) as GameObject;
			}
			AddBundleList(eBundleListType.CostumeAtlas, ab);
		}

		m_CostumeAtlasDic.Add(i, obj.GetComponent<UIAtlas>());
		return m_CostumeAtlasDic[i];
	}
	
	/// <summary>
	/// Under low memory, empties the costume cache, collects, and unloads the bundle registered
	/// under CostumeAtlas.
	/// </summary>
	public void CostumeAtlasBundleFree()
	{
		if(m_CostumeAtlasDic.Count > 0)
		{
			if(!cPersistData.Instance.IsLowMemory())
				return;

			m_CostumeAtlasDic.Clear();
			m_CostumeAtlasDic = null;
			System.GC.Collect();
			m_CostumeAtlasDic = new Dictionary<int, UIAtlas>();

			AssetBundleFree(eBundleListType.CostumeAtlas, "UI_AtlasIcon.assetBundle");
		}
	}
	#endregion
	#region StoreIcon
	/// <summary>
	/// Loads the item atlas once and keeps it until ItemAtlasBundleFree clears it under low memory.
	/// </summary>
	public UIAtlas GetItemAtlas()
	{
		if(m_ItemAtlas == null)
		{
			GameObject obj = null;
			if(!BundleDownLoader.isUseBundle)
			{
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/AtlasIcon/Item/ItemIcon.prefab");
				obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
			}
			else
			{
				AssetBundle ab = BundleDownLoader.GetBundleFromFile("UI_AtlasIcon.assetBundle");
				obj = ab.Load("ItemIcon", typeof(GameObject)) as GameObject;

				AddBundleList(eBundleListType.ItemAtlas, ab);
			}
			m_ItemAtlas = obj.GetComponent<UIAtlas>();
		}
		return m_ItemAtlas;
	}

	/// <summary>
	/// The reference is cleared before AssetBundleFree so its unused-asset pass can release the
	/// atlas. The other single-atlas Free methods follow the same order.
	/// </summary>
	public void ItemAtlasBundleFree()
	{
		if(m_ItemAtlas != null)
		{
			if(!cPersistData.Instance.IsLowMemory())
				return;

			m_ItemAtlas = null;
			System.GC.Collect();

			AssetBundleFree(eBundleListType.ItemAtlas, "UI_AtlasIcon.assetBundle");
		}
	}

	public UIAtlas GetStoreAtlas()
	{
		if(m_StoreAtlas == null)
		{
			GameObject obj = null;
			if(!BundleDownLoader.isUseBundle)
			{
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/AtlasIcon/Store/StoreIcon.prefab");
				obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
			}
			else
			{
				AssetBundle ab = BundleDownLoader.GetBundleFromFile("UI_AtlasIcon.assetBundle");
				obj = ab.Load("StoreIcon", typeof(GameObject)) as GameObject;

				AddBundleList(eBundleListType.StoreAtlas, ab);
			}
			m_StoreAtlas = obj.GetComponent<UIAtlas>();
		}
		return m_StoreAtlas;
	}
	
	public void StoreAtlasBundleFree()
	{
		if(m_StoreAtlas != null)
		{
			if(!cPersistData.Instance.IsLowMemory())
				return;

			m_StoreAtlas = null;
			System.GC.Collect();

			AssetBundleFree(eBundleListType.StoreAtlas, "UI_AtlasIcon.assetBundle");
		}
	}
	#endregion
	
	#region SkillIcon
	/// <summary>
	/// Unlike most getters, a missing bundle or prefab leaves the field null and returns null, so
	/// the next call tries again.
	/// </summary>
	public UIAtlas GetSkillAtlas()
	{
		if(m_SkillAtlas == null)
		{
			GameObject obj = null;
			if(!BundleDownLoader.isUseBundle)
			{
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/LoadingIcon/ActiveSkill/ui_skillIcon.prefab");
				obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
			}
			else
			{
				AssetBundle ab = BundleDownLoader.GetBundleFromFile("UI_LoadingIcon.assetBundle");

				if(ab)
				{
					obj = ab.Load("ui_skillIcon", typeof(GameObject)) as GameObject;

					AddBundleList(eBundleListType.SkillIcon, ab);
				}
			}
			
			if(obj)
			{
				m_SkillAtlas = obj.GetComponent<UIAtlas>();
			}
		}
		return m_SkillAtlas;
	}
	
	public void SkillIconBundleFree()
	{
		if(m_SkillAtlas != null)
		{
			if(!cPersistData.Instance.IsLowMemory())
				return;

			m_SkillAtlas = null;
			System.GC.Collect();

			AssetBundleFree(eBundleListType.SkillIcon, "UI_LoadingIcon.assetBundle");
		}
	}
	#endregion
	
	#region LoadingAtlas
	/// <summary>
	/// Like GetSkillAtlas, a failed load returns null and is retried on the next call. The bundle
	/// is registered under UILoadingAtlas.
	/// </summary>
	public UIAtlas GetUILoadingAtlas()
	{
		if(m_UILoadingAtlas == null)
		{
			GameObject obj = null;

			if(!BundleDownLoader.isUseBundle)
			{
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/LoadingIcon/ui_loading/ui_loading_atlas.prefab");
				obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
			}
			else
			{
				AssetBundle ab = BundleDownLoader.GetBundleFromFile("UI_LoadingIcon.assetBundle");

				if(ab)
				{
					obj = ab.Load("ui_loading_atlas", typeof(GameObject)) as GameObject;

					AddBundleList(eBundleListType.UILoadingAtlas, ab);
				}
			}

			if(obj)
			{
				m_UILoadingAtlas = obj.GetComponent<UIAtlas>();
			}
		}
		return m_UILoadingAtlas;
	}
	
	public void UILoadingAtlasBundleFree()
	{
		if(m_UILoadingAtlas != null)
		{
			if(!cPersistData.Instance.IsLowMemory())
				return;

			m_UILoadingAtlas = null;
			System.GC.Collect();

			AssetBundleFree(eBundleListType.UILoadingAtlas, "UI_LoadingIcon.assetBundle");
		}
	}
	#endregion
	#region EventIcon
	/// <summary>
	/// Loaded once; in bundle mode the bundle is not added to m_BundleList.
	/// </summary>
	public UIAtlas GetEventIconAtlas()
	{
		if(m_EventAtlas == null)
		{
			GameObject obj = null;
			if(!BundleDownLoader.isUseBundle)
			{
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/AtlasIcon/Event/Icon_Event.prefab");
				obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
			}
			else
			{
				AssetBundle ab = BundleDownLoader.GetBundleFromFile("UI_AtlasIcon.assetBundle");
				obj = ab.Load("Icon_Event", typeof(GameObject)) as GameObject;
			}
			m_EventAtlas = obj.GetComponent<UIAtlas>();
		}
		return m_EventAtlas;
	}
	#endregion

	#region SceneQuestIcon
	/// <summary>
	/// Same lazy load as the other atlases, with the bundle registered under QuestAtlas.
	/// </summary>
	public UIAtlas GetQuestAtlas()
	{
        if (m_QusetAtlas == null)
        {
            GameObject obj = null;
            if (BundleDownLoader.isUseBundle)
            {
                AssetBundle ab = BundleDownLoader.GetBundleFromFile("UI_AtlasIcon.assetBundle");
                obj = ab.Load("Icon_Quest", typeof(GameObject)) as GameObject;

                AddBundleList(eBundleListType.QuestAtlas, ab);
            }
            else
            {
                m_txt.Remove(0, m_txt.Length);
                m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/AtlasIcon/Quest/Icon_Quest.prefab");
                obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
            }

            m_QusetAtlas = obj.GetComponent<UIAtlas>();
        }
		return m_QusetAtlas;
	}
	public void QuestAtlasBundleFree()
	{
		if(m_QusetAtlas != null)
		{
			if(!cPersistData.Instance.IsLowMemory())
				return;

			m_QusetAtlas = null;
			System.GC.Collect();

			AssetBundleFree(eBundleListType.QuestAtlas, "UI_AtlasIcon.assetBundle");
		}
	}
	#endregion

	#region GetNewNGUIMastMaterial
	/// <summary>
	/// Creates a new material with the masked unlit shader on every call; nothing here caches it.
	/// </summary>
	public Material GetNewNGUIMastMaterial()
	{
		return new Material(Shader.Find("Unlit/Transparent Masked"));
	}
	#endregion
	
	#region NPCAllTexture
	/// <summary>
	/// Returns an NPC texture cached by file name alone. In path mode, mask only chooses the .tga
	/// file over the .png, so a name first loaded as .png is returned from cache even if mask is
	/// later true. Bundle mode ignores mask. A null result is not cached and is retried next time.
	/// </summary>
	public Texture2D GetNPCAllTexture(string filename,bool mask=false)
	{
		if(m_NPCAllTexture.ContainsKey(filename))
		{
			return m_NPCAllTexture[filename];
		}

		Texture2D texture = null;
		if(BundleDownLoader.isUseBundle)
		{
			AssetBundle ab = BundleDownLoader.GetBundleFromFile("UI_NpcIllur.assetBundle");
			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat("{0}", filename);
			texture = ab.Load(m_txt.ToString(), typeof(Texture2D)) as Texture2D;
			AddBundleList(eBundleListType.NPCALLTexture, ab);
		}
		else
		{
			m_txt.Remove(0, m_txt.Length);
			if(!mask)
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/Atlases Base/UI/Now/NPC/All/{0}.png", filename);
			else
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/Atlases Base/UI/Now/NPC/All/{0}.tga", filename);
			texture = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(Texture2D)) as Texture2D;
		}
		
		if(texture != null)
		{
			m_NPCAllTexture.Add(filename, texture);
		}
		
		return texture;
	}
	
	/// <summary>
	/// Acts only in bundle mode under low memory; textures loaded from project paths stay cached.
	/// </summary>
	public void NPCAllTextureBundleFree()
	{
		if(m_NPCAllTexture.Count > 0)
		{
			if(!cPersistData.Instance.IsLowMemory())
				return;
			
			if(BundleDownLoader.isUseBundle)
			{
				m_NPCAllTexture.Clear();
				m_NPCAllTexture = null;
				
				m_NPCAllMaterial = null;
				
				System.GC.Collect();

				m_NPCAllTexture = new Dictionary<string, Texture2D>();
				AssetBundleFree(eBundleListType.NPCALLTexture, "UI_NpcIllur.assetBundle");
			}
		}
	}
	#endregion
	
	#region NPCFaceAtlas
	public UIAtlas GetNPCFaceAtlas()
	{
		if(m_NPCFaceAtlas == null)
		{
			GameObject obj = null;
			if(!BundleDownLoader.isUseBundle)
			{
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/AtlasIcon/NPC/Face/NPCFace.prefab");
				obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
			}
			else
			{
				AssetBundle ab = BundleDownLoader.GetBundleFromFile("UI_AtlasIcon.assetBundle");
				obj = ab.Load("NPCFace", typeof(GameObject)) as GameObject;

				AddBundleList(eBundleListType.NPCFaceAtlas, ab);
			}
			m_NPCFaceAtlas = obj.GetComponent<UIAtlas>();
		}
		return m_NPCFaceAtlas;
	}
	
	public void NPCFaceAtlasBundleFree()
	{
		if(m_NPCFaceAtlas != null)
		{
			if(!cPersistData.Instance.IsLowMemory())
				return;

			m_NPCFaceAtlas = null;
			System.GC.Collect();

			AssetBundleFree(eBundleListType.NPCFaceAtlas, "UI_AtlasIcon.assetBundle");
		}
	}
	#endregion
	#region LimitStore
	public UIAtlas GetLimitStoreAtlas()
	{
		if(m_LimitStoreAtlas == null)
		{
			GameObject obj = null;
			if(!BundleDownLoader.isUseBundle)
			{
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/AtlasIcon/LimitStore/Icon_LimitStore.prefab");
				obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
			}
			else
			{
				AssetBundle ab = BundleDownLoader.GetBundleFromFile("UI_AtlasIcon.assetBundle");
				obj = ab.Load("Icon_LimitStore", typeof(GameObject)) as GameObject;
				AddBundleList(eBundleListType.LimitStoreAtlas, ab);
			}
			m_LimitStoreAtlas = obj.GetComponent<UIAtlas>();
		}
		return m_LimitStoreAtlas;
	}
	
	public void LimitStoreAtlasBundleFree()
	{
		if(m_LimitStoreAtlas != null)
		{
			if(!cPersistData.Instance.IsLowMemory())
				return;

			m_LimitStoreAtlas = null;
			System.GC.Collect();
			AssetBundleFree(eBundleListType.LimitStoreAtlas, "UI_AtlasIcon.assetBundle");
		}
	}	
	#endregion
	#region MercuryAtlas
	public UIAtlas GetMercuryAtlas()
	{
		if(m_MercuryAtlas == null)
		{
			GameObject obj = null;
			if(!BundleDownLoader.isUseBundle)
			{
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/AtlasIcon/Mercury/MercuryIcon.prefab");
				obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
			}
			else
			{
				AssetBundle ab = BundleDownLoader.GetBundleFromFile("UI_AtlasIcon.assetBundle");
				obj = ab.Load("MercuryIcon", typeof(GameObject)) as GameObject;
			}
			m_MercuryAtlas = obj.GetComponent<UIAtlas>();
		}
		return m_MercuryAtlas;
	}
	
	public void MercuryAtlasBundleFree()
	{
		if(m_MercuryAtlas != null)
		{
			if(!cPersistData.Instance.IsLowMemory())
				return;

			m_MercuryAtlas = null;
			System.GC.Collect();
			AssetBundleFree(eBundleListType.Mercury, "UI_AtlasIcon.assetBundle");
		}
	}	
	#endregion
	#region RankIcon
	public UIAtlas GetRankAtlas()
	{
		if(m_RankAtlas == null)
		{
			GameObject obj = null;
			if(!BundleDownLoader.isUseBundle)
			{
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/AtlasIcon/Rank/IconRank.prefab");
				obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
			}
			else
			{
				AssetBundle ab = BundleDownLoader.GetBundleFromFile("UI_AtlasIcon.assetBundle");
				obj = ab.Load("IconRank", typeof(GameObject)) as GameObject;
			}
			m_RankAtlas = obj.GetComponent<UIAtlas>();
		}
		return m_RankAtlas;
	}
	
	public void RankAtlasBundleFree()
	{
		if(m_RankAtlas != null)
		{
			if(!cPersistData.Instance.IsLowMemory())
				return;

			m_RankAtlas = null;
			System.GC.Collect();
			AssetBundleFree(eBundleListType.RankIcon, "UI_AtlasIcon.assetBundle");
		}
	}	
	#endregion
	#region JewelIcon
	/// <summary>
	/// A gemType below 5 uses ui_JewelIcon, and 5 or more uses ui_JewelIcon02. Each is cached in
	/// its own field, and both register the bundle under JewelAtals.
	/// </summary>
	public UIAtlas GetJewelIcon( int gemType )
	{
		UIAtlas atlas = gemType >= 5 ? m_JewelAtlas02 : m_JewelAtlas;
		// Unity's implicit bool is false for a null or a destroyed atlas, so either case reloads.
		if( atlas )
			return atlas;

		string name = string.Empty;

		if( gemType < 5 )
			name = "ui_JewelIcon";
		else
			name = "ui_JewelIcon02";
		GameObject obj = null;
		
		if(!BundleDownLoader.isUseBundle)
		{
			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/AtlasIcon/Jewel/" + name + ".prefab");
			obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
		}
		else
		{
			AssetBundle ab = BundleDownLoader.GetBundleFromFile("UI_AtlasIcon.assetBundle");
			obj = ab.Load(name, typeof(GameObject)) as GameObject;

			AddBundleList(eBundleListType.JewelAtals, ab);
		}

		atlas = obj.GetComponent<UIAtlas>();

		if( gemType < 5 )
			m_JewelAtlas = atlas;
		else
			m_JewelAtlas02 = atlas;

		return atlas;
	}

	public void JewelAtlasBundleFree()
	{
		if(m_JewelAtlas != null)
		{
			if(!cPersistData.Instance.IsLowMemory())
				return;

			m_JewelAtlas = null;
			System.GC.Collect();
			AssetBundleFree(eBundleListType.JewelAtals, "UI_AtlasIcon.assetBundle");
		}
	}		
	#endregion
	#region UIParticle
	/// <summary>
	/// Returns the particle prefab for this name, cached by name. In path mode a failed load
	/// returns null without caching. In bundle mode a missing bundle name, bundle or prefab caches
	/// null for that name, and later calls return that null without retrying.
	/// </summary>
	public GameObject GetUIParticle(string particle)
	{
		GameObject obj = null;
		if(!m_Particles.ContainsKey(particle))
		{
			if(BundleDownLoader.isUseBundle)
			{
				string name = BundleDownLoader.GetFXBundleName(particle);
				if(name != null)
				{
					AssetBundle ab = BundleDownLoader.GetBundleFromFile(name);
					if(ab != null)
					{
						obj = ab.Load(particle, typeof(GameObject)) as GameObject;
					}
				}
			}
			else
			{
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/FX_UI/{0}.prefab",particle);
				obj = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
				if(obj == null)
					return null;
			}
			
			m_Particles.Add(particle, obj);
		}
		
		return m_Particles[particle];
	}
	#endregion

	#region MapDitherTexture
	/// <summary>
	/// Picks a cache by btype: WorldMapTexture, WorldMapDitherTexture, or the PVE cache for any
	/// other value, then looks up idx there. On a miss it loads targetStr from
	/// UI_Texture.assetBundle, or from the project Texture folder as a .png. Because the key is
	/// idx, a later call with the same idx and a different targetStr returns the first texture.
	/// </summary>
	public Texture GetMapDitherTexture(eBundleListType btype, string targetStr, int idx)
	{
		if(btype == eBundleListType.WorldMapTexture)
		{
			if(m_WorldMap.ContainsKey(idx))
			{
				return m_WorldMap[idx];
			}
		}
		else if(btype == eBundleListType.WorldMapDitherTexture)
		{
			if(m_WorldDitherMap.ContainsKey(idx))
			{
				return m_WorldDitherMap[idx];
			}
		}
		else
		{
			if(m_PveMap.ContainsKey(idx))
			{
				return m_PveMap[idx];
			}
		}
		Texture t;
		if(BundleDownLoader.isUseBundle)
		{
			AssetBundle ab = BundleDownLoader.GetBundleFromFile("UI_Texture.assetBundle");
			t = ab.Load(targetStr, typeof(Texture)) as Texture;
			// Registers the shared texture bundle under btype, so any of the three map types can
			// later unload it.
			AddBundleList(btype, ab);
		}
		else
		{
			StringBuilder path = new StringBuilder();
			path.Length = 0;
			path.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/Texture/{0}.png", targetStr);
			t = cPersistData.Instance.WrapperLoadAssetAtPath(path.ToString(), typeof(Texture)) as Texture;
		}
		
		// A null texture is not cached, so the next call with this idx loads again.
		if(t != null)
		{
			if(btype == eBundleListType.WorldMapTexture)
			{
				m_WorldMap.Add(idx, t);
			}
			else if(btype == eBundleListType.WorldMapDitherTexture)
			{
				m_WorldDitherMap.Add(idx, t);
			}
			else
			{
				m_PveMap.Add(idx, t);
			}
		}
		
		return t;
	}
	
	/// <summary>
	/// Maps btype to a cache the same way as GetMapDitherTexture. Under low memory it empties that
	/// cache, collects, and unloads UI_Texture.assetBundle through the key for btype.
	/// </summary>
	public void MapDitherTextureFree(eBundleListType btype)
	{
		if(!cPersistData.Instance.IsLowMemory())
			return;
		
		if(btype == eBundleListType.WorldMapTexture)
		{
			if(m_WorldMap.Count > 0)
			{
				m_WorldMap.Clear();
				m_WorldMap = null;
				
				System.GC.Collect();

				m_WorldMap = new Dictionary<int, Texture>();
				AssetBundleFree(btype, "UI_Texture.assetBundle");
			}
		}
		else if(btype == eBundleListType.WorldMapDitherTexture)
		{
			if(m_WorldDitherMap.Count > 0)
			{
				m_WorldDitherMap.Clear();
				m_WorldDitherMap = null;
				
				System.GC.Collect();

				m_WorldDitherMap = new Dictionary<int, Texture>();
				AssetBundleFree(btype, "UI_Texture.assetBundle");
			}
		}
		else
		{
			if(m_PveMap.Count > 0)
			{
				m_PveMap.Clear();
				m_PveMap = null;
				
				System.GC.Collect();

				m_PveMap = new Dictionary<int, Texture>();
				AssetBundleFree(btype, "UI_Texture.assetBundle");
			}
		}
	}
	#endregion

	/// <summary>
	/// Clears only the summon icon sheets; the other caches keep their references.
	/// </summary>
	public void OnDestroy()
	{
		m_SummonIcon.Clear();
	}
}
