/*
 * Shows one sub-quest row with its description, progress, NPC face and rewards, plus a shortcut
 * button and a send button. SubQuestInfo stores the quest and decides which button is visible and
 * enabled. The send button finds the quest's end NPC. If the player is already in the end town it
 * opens that NPC through the parent quest window; otherwise it requests entry into the end town.
 * The shortcut button opens the mission shortcut popup for the quest's location group.
 */
using ZenriMex;
using UnityEngine;

public class NHGUIItem_SubQuestList : MonoBehaviour
{
	private GameObject thisGameobject;

	public UILabel uiLabSqDesc;
	public UILabel uiLabSqProgress;

	public GameObject uiGoNpcAnchor;
	private IconPackage uiNpcPackage;

	public UILabel uiLabRwdDesc;
	public GameObject uiGoRwdAnchor;
	private RewardItemPackage uiRwdPackage;

	public UIButton uiBtnSend;
	public UIButton uiBtnShortCut;

	private SubQuest instinfo;

	private NHWindow_Quest questMgr;

	// Use this for initialization
	private void Awake()
	{
		if (uiBtnShortCut != null) {
			EventDelegate.Set (uiBtnShortCut.onClick, delegate() {
				OnMissionShortCut();
			});
		}
		if (uiBtnSend != null) {
			EventDelegate.Set (uiBtnSend.onClick, delegate() {
				OnRewardReceive ();
			});
		}

	}

	/// <summary>
	/// Caches gameObject on first access.
	/// </summary>
	public GameObject cachedGameObject
	{
		get
		{
			if (this.thisGameobject == null)
			{
				this.thisGameobject = gameObject;
			}
			return this.thisGameobject;
		}
	}

	public void SubQuestInfo(SubQuest subQuest)
	{
		instinfo = subQuest;

		uiLabSqDesc.text = subQuest.tableData.GetStrDesc ();
		// Only the first entry of CompleteDesc is shown.
		uiLabSqProgress.text = subQuest.CompleteDesc () [0];

		DataSubQuest subQuestData = subQuest.tableData;
		DataQuestTownNPC npc = null;
		// The NPC icon package is loaded once per row and reused on every refresh.
		if(uiNpcPackage == null)
		{
			uiNpcPackage = IconPackage.Load (uiGoNpcAnchor, "NPC_Face");
		}
		// An incomplete quest shows its start NPC, and a completed but unrewarded one shows its
		// end NPC. Once rewarded, the icon keeps whatever face it last had.
		if (!subQuest.isComplete) {
			npc = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.Find ((int)subQuestData.StartTrigger);
			uiNpcPackage.SetIcon (IconPackage.eIconType.NPC_Face, npc.ID);
		} else
		if (!subQuest.isRewarded) {
			npc = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.Find ((int)subQuestData.EndTrigger);
			uiNpcPackage.SetIcon (IconPackage.eIconType.NPC_Face, npc.ID);
		}

		DataSubQuest dataSubQuest = subQuest.tableData;
		// The reward package is passed by ref so it can be created here. The reward text is set
		// only if a package exists.
		CommFunc.MakeRWDListItem (uiGoRwdAnchor, ref uiRwdPackage, dataSubQuest.m_RewardVlu);
		if (uiRwdPackage != null) {
			uiLabRwdDesc.text = uiRwdPackage.rwdItemDesc;
		}

		// Send is visible exactly when shortcut is hidden. Example: complete and unrewarded shows
		// an enabled send. Incomplete with WhereGroupID 0 shows send, but disabled.
		uiBtnShortCut.gameObject.SetActive (!subQuest.isComplete && subQuestData.WhereGroupID > 0);
		uiBtnShortCut.isEnabled			 = subQuestData.WhereGroupID > 0;
		uiBtnSend.gameObject.SetActive (!uiBtnShortCut.gameObject.activeSelf);
		uiBtnSend.isEnabled 	 		 = subQuest.isComplete && !subQuest.isRewarded;
	}

	public void SubQuestInfo(TableSubQuest dataSubQust)
	{
	}

	public void ReflashState()
	{
	}
	void OnRewardReceive()
	{
		// The quest window is looked up among parents on first use and then cached.
		if (questMgr == null) {
			questMgr = gameObject.GetComponentInParent<NHWindow_Quest> ();
		}

		if (instinfo == null)
			return;


		ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
		SubQuest subQuest = instinfo;

		// The end NPC is stored in NHUIHelper.curTownNpc in both branches.
		NHUIHelper.curTownNpc = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.Find((int)subQuest.tableData.EndTrigger);
		// Town types are compared as bytes.
		if ((byte)ZenriMex.ZenriMexMgr.TownType == (byte)(int)subQuest.tableData.EndTown) {
			questMgr.OnGoTownNpc (NHUIHelper.curTownNpc);
		} else {
			// The start location is set before the enter-town request is sent.
			NHScene_TownUI.StartLocation = NHScene_TownUI.eStartLocation.Town;
			NHScene_TownUI.StartLocationValue = 1;
			NHNet.Request ("C2S_EnterTown", (ZenriMex.eTownType)(byte)(int)subQuest.tableData.EndTown)
				.OnReceived (delegate(ZenriMex.S2CMethodPacketID SRFCID, System.Object parameters) {
				if(SRFCID == ZenriMex.S2CMethodPacketID._S2C_EnterTown) {
					return NHNet.eWait.Stop;
				}
				return NHNet.eWait.Continue;
			});
		}
	}

	void OnMissionShortCut()
	{
		if (instinfo == null)
			return;

		SubQuest subQuest = instinfo;
		DataSubQuest tableData = subQuest.tableData;
		if (tableData != null) {
			NHPopup_MissionShortCut.ProcMissionShotCut(TextLoader.Get(Files.MainQuestTitle,tableData.ID), TextLoader.Get(Files.MissionTitle,tableData.Quest_Do_ID), tableData.WhereGroupID, true);
		}
	}
}
