/*
 * Each world map marker takes its identity from its object name. MakeBaseInfo parses either a town
 * type or a region id. IsOpened asks the user's cleared-act data whether it is unlocked.
 * UpdateRegionState, run on enable and after an opening, shows the locked or open look. It sets
 * bNeedOpening when the region is unlocked but its unlock animation is not yet recorded in
 * PlayerPrefs for this user. ViewOpening plays that animation and writes the record, and
 * OnQuestMark sets the quest and character indicator icons.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NHWindow_WorldMap_Region : MonoBehaviour
{
	#region // 전처리
	public enum eType
	{
		ScenarioGameRegion,
		Town,

		Max
	}

	/// <summary>
	/// Only Lock and Opened are assigned in this class; a region waiting for its opening stays
	/// Lock.
	/// </summary>
	public enum eState
	{
		InValid = -1,
		Lock,
		Opening,
		Opened,

		Max
	}
	//~API
	#endregion

	#region // 데이터 멤버
	public UIButton uiBtnEnter = null;
	public GameObject uiGoLockRoot = null;
	public GameObject uiGoOpenRoot = null;
	public Animation aniOpenCloud = null;
	public ParticleSystem ptcBlossoom = null;
	public GameObject uiGoIndicatorAnchor = null;
	IconPackage m_uiIndicatorPackage = null;
	public GameObject uiGoIndicatorCharacter = null;
	IconPackage m_uiIndicatorCharacterPackage = null;

	public UILabel regionName = null;
	
	int regionID = 0;
	ZenriMex.eTownType townType = ZenriMex.eTownType.None;
	
	eState regionState = eState.Lock;
	public bool bNeedOpening { get; set; }

	eType regionType;

	
	public int RegionID
	{ 
		get { return regionID; }
	}
	#endregion
	
	#region // External Property
	public bool IsTown
	{
		get
		{
			return (eType.Town == regionType);
		}
	}

	public bool IsStartRegion
	{
		get
		{
			return 1 == regionID;
		}
	}
	
	/// <summary>
	/// True once MakeBaseInfo found a positive region id or a defined town type.
	/// </summary>
	public bool bLoadedData
	{
		get
		{
			return ((0 < regionID) || (ZenriMex.eTownType.None != townType));
		}
	}
	//~API
	#endregion

	#region // MonoMethod
	void Awake()
	{
		// This skips parsing when MakeBaseInfo has already filled the id or town type.
		if (0 == regionID && (byte)ZenriMex.eTownType.None == (byte)townType)
		{
			MakeBaseInfo();
		}
	}
	
	void OnEnable()
	{
		UpdateRegionState();
	}
	//~Mono
	#endregion

	#region // 기능
	public void MakeBaseInfo()
	{
		//az_Region / Town_Normal
		//Region_000

		string objName = gameObject.name;
		// "Region_12" becomes a scenario region with id 12, and "Town_Normal" becomes a town;
		// names with other part counts leave the defaults.
		string[] splitStr = objName.Split( '_');
		if (2 != splitStr.Length)
			return;

		regionType = ( "Town" == splitStr[0] )? eType.Town : eType.ScenarioGameRegion;
		if ( eType.ScenarioGameRegion == regionType )
		{
			// On a parse failure TryParse writes 0, which leaves bLoadedData false.
			Int32.TryParse(splitStr[1], out regionID);
		}
		else
		{
			// Town names that are not defined keep townType at None.
			if (Enum.IsDefined(typeof(ZenriMex.eTownType), splitStr[1]))
			{
				townType = (ZenriMex.eTownType)(byte)Enum.Parse(typeof(ZenriMex.eTownType), splitStr[1]);
			}
		}
	}
	
	public void SetOnClickCallback(EventDelegate.Callback _event)
	{
		EventDelegate.Set(uiBtnEnter.onClick, _event);
	}
	
	public void ReflashState(bool _onlyBody = true) {
	}

	public bool IsOpened()
	{
		if (IsTown)
		{
			return TableData<TableMainQuest, DataMainQuest>.Instance.IsOpenTown(
				townType, ZenriMex.ArdorServer.MyUser.clearedAct.GetScenarioActNo(ZenriMex.eGameDifficultyType.Easy));
		}
		
		return ZenriMex.ArdorServer.MyUser.clearedAct.IsOpenRegion(regionID);
	}
	
	public void UpdateRegionState()
	{
		regionState = eState.Lock;
		bNeedOpening = false;

		bool bOpened = IsOpened();
		if (bOpened)
		{
			// An unlocked region whose opening has not been recorded stays locked visually until
			// ViewOpening plays.
			bNeedOpening = IsViewOpening ();
			if ( false == bNeedOpening )
				regionState = eState.Opened;
		}

		switch (regionState)
		{
		case eState.Opened:
			{
				// 오픈
				uiGoLockRoot.SetActive(false);
				uiGoOpenRoot.SetActive(true);	
				if(null != ptcBlossoom)
				{
					ptcBlossoom.gameObject.SetActive(false);
				}
				uiBtnEnter.isEnabled = true;
			}
			break;
		default:
			{
				// 락
				uiGoLockRoot.SetActive(true);
				uiGoOpenRoot.SetActive(false);
				if(null != ptcBlossoom)
				{
					ptcBlossoom.gameObject.SetActive(false);
				}
				uiBtnEnter.isEnabled = false;
				// Rewind, Play, Sample and then Stop pose the cloud at its first frame without
				// running it.
				aniOpenCloud.Rewind();
				aniOpenCloud.Play();
				aniOpenCloud.Sample();
				aniOpenCloud.Stop();
			}
			break;
		}

		OnQuestMark();
	}

	void OnQuestMark()
	{
		NHIndicator.eIndicatorType eIndicatorType = NHIndicator.eIndicatorType.None;
		NHIndicator.eIndicatorType eIndicatorCharacterType = NHIndicator.eIndicatorType.None;
		
		if ( eType.Town == regionType )
		{
			eIndicatorType = NHIndicator.Instance.GetTownIndicator(townType);
		}
		else
		{
			int iCurActNo = ZenriMex.ArdorServer.MyUser.clearedAct.GetScenarioActNo (ZenriMex.eGameDifficultyType.Easy);
			List<DataScenarioGame> regionGroups = TableData<TableScenarioGame, DataScenarioGame>.Instance.GetRegionGroups(regionID);
			for(int loop=0, max=regionGroups.Count; loop<max; ++loop)
			{
				NHIndicator.eIndicatorType eIndicator = NHIndicator.Instance.GetActIndicator(regionGroups[loop].ID, ZenriMex.eGameDifficultyType.Easy);
				
				if (NHIndicator.eIndicatorType.None != eIndicator)
				{
					// MainQuest_Receive sticks once found; otherwise the last act with a non-None
					// indicator wins.
					if (NHIndicator.eIndicatorType.MainQuest_Receive != eIndicatorType)
						eIndicatorType = eIndicator;
				}	

				if( NHIndicator.eIndicatorType.None == eIndicatorCharacterType)
				{
					// Only the first act that is the next one to clear gets the character marker:
					// with act 4 cleared, the act numbered 5 does.
					if( ( iCurActNo + 1 ) == regionGroups[loop].ActNo )
						eIndicatorCharacterType = (NHIndicator.eIndicatorType)((int)ZenriMex.ArdorServer.MyUser.MainCharacter.KindID - 1);
				}

			}
		}


		if ( null == m_uiIndicatorPackage )
			m_uiIndicatorPackage = IconPackage.Load( uiGoIndicatorAnchor, "Indicator" );
		
		m_uiIndicatorPackage.SetIcon(IconPackage.eIconType.Indicator, (int)eIndicatorType);


		if ( null == uiGoIndicatorCharacter )
		{
			return ; 
		}
		if ( null == m_uiIndicatorCharacterPackage )
			m_uiIndicatorCharacterPackage = IconPackage.Load( uiGoIndicatorCharacter, "Indicator" );
		
		m_uiIndicatorCharacterPackage.SetIcon(IconPackage.eIconType.Indicator, (int)eIndicatorCharacterType);
	}

	bool IsViewOpening()
	{
		if (IsTown)
		{
			// Every town builds this key from eTownType.Normal and the user name, so one flag
			// covers all towns.
			string sKey = "OpeningTownID" + ZenriMex.eTownType.Normal.ToString() + ZenriMex.ArdorServer.MyUser.Name;
			return (0 == PlayerPrefs.GetInt(sKey, 0));
		}

		// The highest region whose opening has played is stored; with 3 stored, region 4 needs an
		// opening and region 2 does not, and the default -1 makes every region need one.
		int openedRegionID = PlayerPrefs.GetInt("OpeningRegionID" + ZenriMex.ArdorServer.MyUser.Name, -1);

		return (openedRegionID < regionID);
	}

	public IEnumerator ViewOpening()
	{
		uiGoLockRoot.SetActive(true);
		uiGoOpenRoot.SetActive(false);
		aniOpenCloud.Rewind();
		aniOpenCloud.Play();

		while (aniOpenCloud.isPlaying)
			yield return null;


		uiGoLockRoot.SetActive(false);
		uiGoOpenRoot.SetActive(true);
		if (null != ptcBlossoom)
		{
			ptcBlossoom.gameObject.SetActive(true);
			yield return new WaitForSeconds(ptcBlossoom.duration);
		}

		if (IsTown)
		{
			string sKey = "OpeningTownID" + ZenriMex.eTownType.Normal.ToString() + ZenriMex.ArdorServer.MyUser.Name;
			PlayerPrefs.SetInt(sKey, 1);
		}
		else
		{
			// ProcMapOpen plays regions in rising id, so the stored value ends at the last one
			// shown.
			PlayerPrefs.SetInt("OpeningRegionID" + ZenriMex.ArdorServer.MyUser.Name, regionID);
		}

		// With the record written, IsViewOpening now returns false, so the state settles on
		// Opened.
		UpdateRegionState();
		ReflashState();
	}

	public int GetRegionSortLevel()
	{
		// Region 5 sorts as 1005, which places every town (the byte type value) ahead of it.
		return (eType.Town == regionType) ? (byte)townType : (1000 + regionID);
	}

	//~기능
	#endregion
}
