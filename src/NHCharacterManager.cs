/*
 * Builds game actors from bundle prefabs: player and AI characters, town characters, monsters,
 * treasure boxes, and summon previews for the UI. Each create path resolves a prefab and
 * instantiates it. It then registers the instance's ADObject with an owner player ID and object
 * ID, and initializes its Actor-derived component with stats, floor, kind, object type and team.
 * Character prefab paths depend on the kind and, for the logged-in user's own characters, on a
 * costume name from item data. Monster prefabs are cached in PrefabPool, and monsters and boxes
 * join an NpcGroup. A missing table row, prefab or required component yields null, and a character
 * or monster instance lacking its CharacterControl or Npc component is destroyed before returning.
 */
using System;
using System.Collections;
using UnityEngine;
using ZenriMex;

/// <summary>
/// 캐릭터/몬스터 생성 : 프리팹을 불러와 만들고, 네트워크 오브젝트(ADObject)와 Actor 를 초기화합니다.
///   캐릭터   Assets/BundleResources/Prefab/Actor/PC/종류/(코스튬 이름 또는 종류).prefab
///   몬스터   Assets/BundleResources/Prefab/Actor/Monster/(MON_FILE1).prefab
///   보물상자 Assets/BundleResources/Prefab/Others/Treasure Box.prefab (PVE 는 GIMMICK_BUFF)
///   소환수 SM Assets/BundleResources/Prefab/SumAnim/(SMPrefab).prefab
/// 프리팹이 없으면 아무것도 만들지 않고 null 을 돌려줍니다.
/// </summary>
public class NHCharacterManager
{
	/// <summary>
	/// {0} is the kind folder, and {1} is the prefab name, which is either the costume name or the
	/// kind name again.
	/// </summary>
	const string PC_PATH_FORMAT			= "Assets/BundleResources/Prefab/Actor/PC/{0}/{1}.prefab";
	const string MONSTER_PATH_FORMAT	= "Assets/BundleResources/Prefab/Actor/Monster/{0}.prefab";
	const string OTHERS_PATH_FORMAT		= "Assets/BundleResources/Prefab/Others/{0}.prefab";
	const string SUMMON_SM_PATH_FORMAT	= "Assets/BundleResources/Prefab/SumAnim/{0}.prefab";
	const string CHARACTER_RT_PATH		= "Assets/BundleResources/_New/Prefabs/CharacterRT.prefab";
	const string APPEAR_FX_PATH			= "Assets/BundleResources/Prefab/FX/PlayerSkill/Summon_appear.prefab";

	/// <summary>튜토리얼에서 캐릭터가 입는 코스튬.</summary>
	const int TUTORIAL_COSTUME_ID = 2608;

	/// <summary>
	/// Created on first access to Instance; the class keeps no other state, so all callers share
	/// one stateless object.
	/// </summary>
	static NHCharacterManager instance = null;

	public static NHCharacterManager Instance
	{
		get
		{
			if (instance == null)
				instance = new NHCharacterManager();
			return instance;
		}
	}

	#region Prefab
	/// <summary>
	/// Out-of-range kinds (None, End or beyond) fall back to Fighter, so a path is always produced.
	/// Example: Fighter with costume 0 gives ".../PC/Fighter/Fighter.prefab". A costume with a
	/// non-empty m_CostumeName only changes the file name and keeps the kind folder. An unknown
	/// costume ID keeps the kind name.
	/// </summary>
	static string CharacterPrefabPath(eCharacterKind kind, int costumeID)
	{
		if (kind <= eCharacterKind.None || kind >= eCharacterKind.End)
			kind = eCharacterKind.Fighter;

		string prefabName = kind.ToString();
		if (costumeID != 0)
		{
			ProtoData.ItemProtoInfo costumeInfo = ProtoData.ItemProto.GetItemInfo(costumeID);
			if (costumeInfo != null && !string.IsNullOrEmpty(costumeInfo.m_CostumeName))
				prefabName = costumeInfo.m_CostumeName;
		}

		// The kind is formatted through its ToString, so the folder matches prefabName when no
		// costume applies.
		return NHCommonUtils.Fmt(PC_PATH_FORMAT, kind, prefabName);
	}

	public GameObject LoadCharacterPrefab(eCharacterKind kind, int costumeID)
	{
		return NHAssets.Load<GameObject>(BundleType.Prefab, CharacterPrefabPath(kind, costumeID));
	}

	public Coroutine LoadCharacterPrefabAsync(eCharacterKind kind, int costumeID, Action<GameObject> onLoaded)
	{
		return NHAssets.LoadAsync<GameObject>(BundleType.Prefab, CharacterPrefabPath(kind, costumeID), onLoaded);
	}

	/// <summary>캐릭터 렌더 텍스처(NHCharacterRT) 프리팹.</summary>
	public GameObject LoadCharacterRT()
	{
		return NHAssets.Load<GameObject>(BundleType.Prefab, CHARACTER_RT_PATH);
	}
	#endregion Prefab

	#region Character
	/// <summary>
	/// Copies five stats with explicit casts. Crit and luck are narrowed to short, so values
	/// outside the short range do not keep their value. Other ActorStat fields stay at their
	/// defaults.
	/// </summary>
	static ActorStat ToActorStat(UserStatInfo info)
	{
		ActorStat stat = new ActorStat();
		stat.m_ATK = (int)info.m_ATK;
		stat.m_Cri = (short)info.m_Cri;
		stat.m_DEF = (int)info.m_DEF;
		stat.m_HP = (int)info.m_HP;
		stat.m_Luc = (short)info.m_LUC;
		return stat;
	}

	/// <summary>
	/// 전투 캐릭터. tutorial 이면 튜토리얼 코스튬을 입습니다.
	/// </summary>
	public CharacterControl CreateCharacter(UserStatInfo statInfo, uint anObjectID, Vector3 pos, byte ownerPlayerID, eTeamID teamID, bool tutorial = false)
	{
		// The tutorial costume replaces the owner check entirely, so even another player's stats
		// get it.
		int costumeID = tutorial ? TUTORIAL_COSTUME_ID : GetCostumeID(statInfo);
		GameObject prefab = LoadCharacterPrefab((eCharacterKind)statInfo.m_KindID, costumeID);
		return InitCharacter(prefab, statInfo, anObjectID, pos, ownerPlayerID, teamID, ZenriMexObjectType.Player);
	}

	/// <summary>
	/// AI 가 조종하는 캐릭터 (AIPlayer : CharacterControl 이 봇으로 AI 를 붙입니다).
	/// </summary>
	public CharacterControl CreateAICharacter(UserStatInfo statInfo, uint anObjectID, Vector3 pos, byte ownerPlayerID, eTeamID teamID)
	{
		GameObject prefab = LoadCharacterPrefab((eCharacterKind)statInfo.m_KindID, GetCostumeID(statInfo));
		return InitCharacter(prefab, statInfo, anObjectID, pos, ownerPlayerID, teamID, ZenriMexObjectType.AIPlayer);
	}

	/// <summary>
	/// 마을의 다른 플레이어 캐릭터. showAppearFX 면 등장 이펙트를 보여줍니다.
	/// </summary>
	public CharacterControl CreateTownCharacter(UserStatInfo statInfo, uint anObjectID, Vector3 pos, byte ownerPlayerID, bool showAppearFX)
	{
		GameObject prefab = LoadCharacterPrefab((eCharacterKind)statInfo.m_KindID, GetCostumeID(statInfo));
		// Town characters always go on the Blue team. The appear effect plays only when the
		// instance was created.
		CharacterControl character = InitCharacter(prefab, statInfo, anObjectID, pos, ownerPlayerID, eTeamID.Blue, ZenriMexObjectType.Player);
		if (character != null && showAppearFX)
			ShowAppearFX(pos);
		return character;
	}

	public Coroutine CreateTownCharacterAsync(UserStatInfo statInfo, uint anObjectID, Vector3 pos, byte ownerPlayerID, bool showAppearFX)
	{
		// The costume is resolved now, before loading starts. The returned Coroutine tracks only
		// the load, and the created character is not handed back to the caller.
		return NHAssets.LoadAsync<GameObject>(BundleType.Prefab, CharacterPrefabPath((eCharacterKind)statInfo.m_KindID, GetCostumeID(statInfo)),
			delegate(GameObject prefab)
			{
				CharacterControl character = InitCharacter(prefab, statInfo, anObjectID, pos, ownerPlayerID, eTeamID.Blue, ZenriMexObjectType.Player);
				if (character != null && showAppearFX)
					ShowAppearFX(pos);
			});
	}

	/// <summary>
	/// 스탯의 주인이 내 캐릭터 중 하나면 그 캐릭터의 코스튬, 아니면 기본 모습.
	/// </summary>
	static int GetCostumeID(UserStatInfo statInfo)
	{
		// Ownership is decided by nickname against the logged-in user, then by kind. Zero (default
		// look, see CharacterPrefabPath) is returned when there is no user, the name differs, or
		// the user has no character of that kind. The first matching kind wins.
		User user = ArdorServer.MyUser;
		if (user == null)
			return 0;

		if (statInfo.m_NickName != user.Name)
			return 0;

		System.Collections.Generic.List<ZenriMex.Character> characters = user.Characters;
		for (int i = 0; i < characters.Count; ++i)
		{
			if ((byte)characters[i].KindID == statInfo.m_KindID)
				return characters[i].costumeID;
		}
		return 0;
	}

	static CharacterControl InitCharacter(GameObject prefab, UserStatInfo statInfo, uint anObjectID, Vector3 pos, byte ownerPlayerID, eTeamID teamID, ZenriMexObjectType objectType)
	{
		// Order matters: the instance is registered before its CharacterControl is checked. If
		// that component is missing, the instance is destroyed and null returned.
		if (prefab == null)
			return null;

		GameObject go = UnityEngine.Object.Instantiate(prefab, pos, Quaternion.identity) as GameObject;
		if (go == null)
			return null;

		RegisterADObject(go, ownerPlayerID, anObjectID);

		CharacterControl character = go.GetComponent<CharacterControl>();
		if (character == null)
		{
			UnityEngine.Object.Destroy(go);
			return null;
		}

		// Characters always use group 0 and creator 0, and take their floor from
		// DungeonMgr.GenMonsterFloor.
		character.InitActor(ToActorStat(statInfo), 0, DungeonMgr.GenMonsterFloor, statInfo.m_KindID, objectType, teamID, 0);
		return character;
	}

	/// <summary>
	/// Objects without an ADObject are left unregistered without any message. Characters and boxes
	/// register as non-persistent.
	/// </summary>
	static void RegisterADObject(GameObject go, byte ownerPlayerID, uint anObjectID)
	{
		ADObject ado = go.GetComponent<ADObject>();
		if (ado != null)
		{
			ado.InitADObject(ownerPlayerID, anObjectID, false);
			ado.Register();
		}
	}

	/// <summary>
	/// The effect prefab is loaded on every call, and the instance is created through EffectPool.
	/// </summary>
	static void ShowAppearFX(Vector3 pos)
	{
		GameObject fx = NHAssets.Load<GameObject>(BundleType.FX, APPEAR_FX_PATH);
		if (fx != null)
			EffectPool.Create(fx, pos, Quaternion.identity);
	}
	#endregion Character

	#region Monster
	/// <summary>
	/// 몬스터 : 몬스터 테이블(TableMonster)의 프리팹으로 만들고 그룹에 넣습니다.
	/// </summary>
	public Npc CreateMonster(int characterID, sBaseStatInfo statInfo, Vector3 pos, Quaternion rot, int stageSetID = 0, uint anObjectID = 0, bool boss = false, ushort groupID = 0,
		eTeamID teamID = eTeamID.White, uint creatorUID = 0, bool persistent = false)
	{
		// An unknown characterID returns null before any asset work.
		DataMonster data = TableData<TableMonster, DataMonster>.Instance.Find(characterID);
		if (data == null)
			return null;

		// PrefabPool is checked first by MON_FILE1. A bundle load happens only on a miss, and the
		// loaded prefab is cached for later spawns of the same file.
		GameObject prefab = PrefabPool.instance.GetPrefab(data.MON_FILE1);
		if (prefab == null)
		{
			prefab = NHAssets.Load<GameObject>(BundleType.Prefab, NHCommonUtils.Fmt(MONSTER_PATH_FORMAT, data.MON_FILE1));
			if (prefab == null)
				return null;
			PrefabPool.instance.AddPrefab(data.MON_FILE1, prefab);
		}

		GameObject go = UnityEngine.Object.Instantiate(prefab, pos, rot) as GameObject;
		if (go == null)
			return null;

		// Zero means "generate": a fresh ID comes from ZenriMexMgr.GenADOID. Monsters are always
		// owned by the local player ID.
		if (anObjectID == 0)
			anObjectID = ZenriMexMgr.GenADOID();

		ADObject ado = go.GetComponent<ADObject>();
		if (ado != null)
		{
			ado.InitADObject(ZenriMexMgr.MyPlayerID, anObjectID, persistent);
			ado.Register();
		}

		Npc npc = go.GetComponent<Npc>();
		if (npc == null)
		{
			UnityEngine.Object.Destroy(go);
			return null;
		}

		// Only HP, ATK, DEF and crit are copied; luck keeps its default.
		ActorStat stat = new ActorStat();
		stat.m_HP = statInfo.hp;
		stat.m_ATK = statInfo.atk;
		stat.m_DEF = statInfo.def;
		stat.m_Cri = (short)statInfo.cri;

		ZenriMexObjectType objectType = boss ? ZenriMexObjectType.Monster_Boss : ZenriMexObjectType.Monster_Normal1;
		npc.InitActor(stat, groupID, DungeonMgr.GenMonsterFloor, characterID, objectType, teamID, creatorUID);
		// The monster is added to the group only after InitActor has been given the same groupID.
		NpcGroup.AddActor(groupID, npc);
		return npc;
	}

	/// <summary>
	/// 보물상자 (PVE 에서는 버프 기믹).
	/// </summary>
	public Actor CreateTreasureBox(Vector3 pos, Quaternion rot, uint anObjectID, ushort groupID, eTeamID teamID)
	{
		// PVE mode swaps the box for the buff gimmick prefab from the same folder.
		string prefabName = (ZenriMexMgr.gameOpenType == eGameOpenType.PVE) ? "GIMMICK_BUFF" : "Treasure Box";
		GameObject prefab = NHAssets.Load<GameObject>(BundleType.Prefab, NHCommonUtils.Fmt(OTHERS_PATH_FORMAT, prefabName));
		if (prefab == null)
			return null;

		GameObject go = UnityEngine.Object.Instantiate(prefab, pos, rot) as GameObject;
		if (go == null)
			return null;

		RegisterADObject(go, ZenriMexMgr.MyPlayerID, anObjectID);

		Actor actor = go.GetComponent<Actor>();
		if (actor == null)
			return null;

		// Boxes get default stats and kind -1, so they carry no table identity.
		ActorStat stat = new ActorStat();
		actor.InitActor(stat, groupID, DungeonMgr.GenMonsterFloor, -1, ZenriMexObjectType.Box, teamID, 0);
		NpcGroup.AddActor(groupID, actor);
		return actor;
	}
	#endregion Monster

	#region Summon
	/// <summary>
	/// UI 에 보여줄 소환수 SM(본 애니메이션) 오브젝트를 anchor 아래에 만듭니다. layer 로 그려집니다.
	/// </summary>
	public GameObject CreateSummonSM(GameObject anchor, int summonID, Vector3 localPos, int layer)
	{
		DataSummons data = TableData<TableSummons, DataSummons>.Instance.Find(summonID);
		// A missing summon row or an empty SMPrefab returns null without loading anything.
		if (data == null || string.IsNullOrEmpty(data.SMPrefab))
			return null;

		GameObject prefab = NHAssets.Load<GameObject>(BundleType.SumAnim, NHCommonUtils.Fmt(SUMMON_SM_PATH_FORMAT, data.SMPrefab));
		if (prefab == null)
			return null;

		// AddChild parents the instance under anchor, and localPos is applied afterwards. SetLayer
		// applies the layer to the whole hierarchy, so only cameras rendering that layer show it.
		GameObject go = NGUITools.AddChild(anchor, prefab);
		go.transform.localPosition = localPos;
		NGUITools.SetLayer(go, layer);
		return go;
	}
	#endregion Summon
}
