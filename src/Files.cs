/// <summary>
/// 텍스트 테이블 파일 ID. 값이 TextLoader 의 테이블 슬롯 인덱스이고, 이름이 파일 이름입니다
/// (Assets/BundleResources/GameString/이름.txt).
/// e+이름 으로 된 키 enum (eCommon, eStrLogin, eTutorial ...)은 TextLoader.ToFilesEnum 이 앞 글자를 떼고
/// 이 이름으로 테이블을 찾고, 대화 데이터의 DialogFile 도 이 이름을 씁니다.
/// TextLoader 가 슬롯을 41 개 만들므로 max 앞의 항목은 41 개를 넘지 않아야 합니다.
/// </summary>
public enum Files
{
	Common,
	StrLogin,
	ItemName,
	SetItemName,
	SummonsName,
	SummonsDesc,
	SummonsSkillName,
	SkillText,
	SkillOptionTypeDefine,
	SkillBuffTypeDefine,
	SkillBuffIndexDefine,
	SkillElementDefine,
	SkillActiveTypeDefine,
	InGameBuffText,
	MonsterName,
	MonsterBossDesc,
	BossBTL,
	MultiDG_ST,
	RegionName,
	MissionTitle,
	MainQuestTitle,
	SubQuestTitle,
	DailyQuestTitle,
	WeeklyQuestTitle,
	AchievementQuestTitle,
	DialogSpeakerName,
	TipText,
	InAP,
	MainQuest,
	SubQuest,
	SubQuestDlg,
	WeeklyQuest,
	Mission,
	QuestTownNPC,
	NPCCommon,
	Intro,
	Prologue,
	Monologue,
	MonologueEvent,
	DialogEvent,
	Tutorial,

	max
}
