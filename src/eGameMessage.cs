/// <summary>
/// Values are implicit from Invalid = -1, so CameraShaked is 0; inserting a member shifts the value
/// of every later message.
/// </summary>
public enum eGameMessage
{
	Invalid = -1,
	CameraShaked,
	/// <summary>
	/// Payload is sGMActorDeath.
	/// </summary>
	ActorDeath,
	/// <summary>
	/// Payload is sGMActorDamaged.
	/// </summary>
	ActorDamaged,
	ScenarioPortalTriggerEntered,
	AutoPlayModeChanged,
	SummonSkillInvoked,
	//battle
	CharacterInitialized,
	BuffModified,
	PauseGoToTown,
	ResultGoToTown,

	ChangeCameraTargetInPVP,
	ChangeAttackTargetInPVP,

	PVPSettingEndInLocal,

	/// <summary>
	/// Each message in this block takes the sGM struct of the same name as its payload.
	/// </summary>
	CharacterSkillReadyStart,
	CharacterSkillReadyEnd,
	CharacterSkillStart,
	CharacterSkillStartAttackTrigger,
	CharacterSkillEnd,

	/// <summary>
	/// State-machine variants of the skill phases; payloads are the sGMFSM structs.
	/// </summary>
	FSMCharacterSkillStart,
	FSMCharacterSkillReadyEnd,
	FSMCharacterSkillEnd,
	CharacterOwnSkillStart,
	CharacterOwnSkillEnd,

	/// <summary>
	/// Payloads are the sGMLiveSummonGen structs, sent in the order start, action end, end.
	/// </summary>
	LiveSummonGenStart,
	LiveSummonGenActionEnd,
	LiveSummonGenEnd,

	/// <summary>
	/// Payloads are the sGMNpcSkill structs.
	/// </summary>
	NpcSkillReadyStart,	// bg spawn monster skill
	NpcSkillReadyEnd,
	NpcSkillAttackTrigger,	
	NpcSkillEnd,

	SkillObjSKillStart,		// skill obj는 skill ready 없이 바로 skill start 이므로 skill ready 정지시 skill start가 호출되므로 이를 차단용

	GameHUDAppeared,
	GameHUDDisappeared,

	AIPlyaerActive,

	PveGamePCRevive,

    CharacterComboCountChanged,
    CharacterComboCountEnd,

	CharacterControlDestroy,

	Reconnected,
	AndroidBackKeyPressed,
	ReconnectGoTown,

	MultiPlayerAllReady,

	TownChatShow,
	TownChatHide,

	SkillPreviewShow,
	SkillPreviewHide,

	TownZoomIn,
	TownZoomOut,

	/// <summary>
	/// Counts the members from CameraShaked up, for use as a size or bound.
	/// </summary>
	TypeEnd
}
