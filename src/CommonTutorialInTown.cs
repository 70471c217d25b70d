/*
 * Runs the in-town tutorial one step at a time. SetTutorial resets state, disables every town
 * button collider and the tutorial's auto features, then starts a coroutine that waits for the
 * fade and a minimum delay. The coroutine picks a target for the step, works out its position and
 * shows a dialogue there, registering EndReturnFunc as the tutorial's continuation. EndReturnFunc
 * enables only that target with a click handler, and EndProcess later disables it and reports
 * whether the whole sequence ended. Shared state is the current step, the chosen box and the
 * target collider, which Init clears (except the chosen box) before each step.
 */
using UnityEngine;
using System.Collections;

public class CommonTutorialInTown : MonoBehaviour{
    /// <summary>
    /// Current step. Init sets it to None, the coroutine sets it to the target, and EndReturnFunc
    /// does nothing while it is None.
    /// </summary>
    public eTutorialTProcedure m_eInTown = eTutorialTProcedure.None;

    /// <summary>
    /// Position handed to the dialogue. It is in the root camera's local space for button steps,
    /// and a HUD camera world point for the NPC step.
    /// </summary>
    private Vector3 m_Pos = Vector3.zero;

    /// <summary>
    /// Filled lazily by Init from UIStateMachine's root camera.
    /// </summary>
    private UICamera m_InTownCam=null;
    public CommonTutorial m_Tutorial=null;
    /// <summary>
    /// Set to the chosen box in EndReturnFunc, and disabled and cleared by EndProcess or by the NPC
    /// click handler.
    /// </summary>
    private BoxCollider m_TargetCollider = null;                                                //클릭을 했을시에 꺼줄 대상
    /// <summary>
    /// Taken from the tutorial's cursor widget. It is kept disabled except in the Quest_NpcChoice
    /// step, where it is moved over the NPC and becomes the click target.
    /// </summary>
    private BoxCollider m_CursurCollider = null;                                                //돌아다니는 엇!커서의 콜리더.
    /// <summary>
    /// Steps index this array up to 11, so it needs at least twelve entries, all non-null, because
    /// FuncEnable touches each one.
    /// </summary>
    public BoxCollider[] BtnCollider;
    public BoxCollider BtnClose = null;                                                         //공용 클로즈 버튼
    public Animation LeftMenuAnim=null;

    /// <summary>
    /// Cleared at the start of EndReturnFunc and EndProcess, and set true once EndReturnFunc has
    /// wired up a step.
    /// </summary>
    private bool m_ClickMode = false;
    /// <summary>
    /// Box chosen by the coroutine for the current step. Init does not clear it, so a step that
    /// does not assign it reuses the previous step's box.
    /// </summary>
    private BoxCollider m_ChoicedBox = null;


    private IEnumerator TutorialWaitFunc(Vector3 Pos,string word, eTutorialTProcedure eTarget = eTutorialTProcedure.None){
        UIWidget fade = UIStateMachine.StaticUIMachine.FadeWidget;
        
        //페이드 인/아웃이 다 끝날대까지.
        float nomalT = 1.0f;
        float playT = 0.0f;
        // Waits until the fade alpha reaches 0 and at least one second of real time has passed.
        // For example, a fade that ends at 0.4s still waits until playT reaches 1.0.
        while(fade.alpha > 0.0f || playT < nomalT){
            playT += RealTime.deltaTime;
            yield return null;
        }
		// Set before the dialogue is shown, so the tutorial can move on to EndReturnFunc for this
		// step.
		m_Tutorial.m_Func = EndReturnFunc;                                          //처리 된 다음 넘어갈 펑션

        m_eInTown = eTarget;                                                                                //지금 튜토리얼이 돌아가는 타입이 어떤것인가.
        switch(m_eInTown)
        {
            //도전
            case eTutorialTProcedure.Challenge_Open:
                m_ChoicedBox = BtnCollider[1];                                          //도전 메뉴버튼
                // Converts the button's world position into the root camera transform's local
                // space before passing it to the dialogue.
                m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
                m_Tutorial.SetDialougeOneArrow(word, m_Pos);
                break;
            case eTutorialTProcedure.Challenge_Choice:
                m_ChoicedBox = BtnCollider[2];
                m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
                m_Tutorial.SetDialougeNot(word, m_Pos, false, true);
                break;
            case eTutorialTProcedure.Challenge_Mission:                                 //일일임무
                m_ChoicedBox = BtnCollider[3];                                          //일일 미션
                m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
                m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, false);
                break;
            case eTutorialTProcedure.Challenge_Mission_Close:                           //닫기
            case eTutorialTProcedure.Reinforce_Close2:
            case eTutorialTProcedure.SkillUp_Close1:
            case eTutorialTProcedure.SkillUp_Close2:
                m_ChoicedBox = BtnCollider[4];	 	                                    //닫기버튼		
                m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
                m_Tutorial.SetDialougeNot(word, m_Pos, false, true);
                break;
            case eTutorialTProcedure.Challenge_End:
            case eTutorialTProcedure.Reinforce_End:
            case eTutorialTProcedure.SkillUp_End:
                // End steps have no target box. EndReturnFunc finishes them with EndProcess(true).
                m_Tutorial.SetDialougeFieldOneArrow(word, Vector3.one);
                break;
            //캐릭터
            case eTutorialTProcedure.Character_End:
                m_ChoicedBox = BtnCollider[9];	 	                                    //마지막 캐릭터	
                m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
                m_Tutorial.SetDialougeOneArrow(word, m_Pos);
                break;
            //퀘스트
            case eTutorialTProcedure.Quest_NpcChoice:
                // If the actor or the HUD camera is missing, no dialogue is shown and m_Pos stays
                // zero.
                QuestActor actor = MyQuestMgr.Instance.GetActor("npc_maid");
                Camera cam = NGUITools.FindCameraForLayer(Actor.ControlActor.HeadHud.Hud.layer);
                if(actor != null && cam){
					// Sets the global scenario flag before the cursor is placed.
					GlobalData.Instance.m_bScenario = true;                
                    // Aims one unit above the actor's origin.
                    Vector3 targetPos = actor.m_Actor.transform.position + Vector3.up;
                    // Activates the root when there is no main camera, so the projection below has
                    // a camera to use.
                    if(Camera.main == null){
                        cPersistData.Instance.SetActiveTW01Root(true);
                    }
                    Vector3 pos = Camera.main.WorldToViewportPoint(targetPos);
                    // Projects world to viewport through the main camera, then viewport to world
                    // through the HUD camera, so the cursor lands over the NPC on the HUD layer.
                    m_Pos = cam.ViewportToWorldPoint(pos);

                    m_CursurCollider.transform.position = m_Pos;
                    m_Tutorial.SetDialougeFieldOneArrow(word, m_Pos, true);
                }
                break;
            //퀘스트 불르고 - 퀘스트 열리고
            case eTutorialTProcedure.Quest_OpenBtn:    
                m_ChoicedBox = BtnCollider[1];	 	                                    //퀘스트 시작버튼
                m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
                m_Tutorial.SetDialougeOneArrow(word, m_Pos);
                break;
            //퀘스트 소개후  - 퀘스트메뉴열고
            case eTutorialTProcedure.Quest_MenuBtn:
                m_ChoicedBox = BtnCollider[11];	 	                                    //메뉴버튼
                m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);

                m_Tutorial.SetDialougeNot(word, m_Pos, false, true);
                break;
            //스토어 튜토리얼들
            //컨펌창알아보기
            case eTutorialTProcedure.TwoStore_OpenStoreBtn:
                m_ChoicedBox = BtnCollider[7];
                m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
                m_Tutorial.SetDialougeOneArrow(word, m_Pos);
                
                break;
            case eTutorialTProcedure.TwoStore_GachaPopup:
                // Shows the highlight right away and reuses the box from the previous step, since
                // this case does not pick one.
                NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);

                m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
                m_Tutorial.SetDialougeNot(word, m_Pos, false, true);

                break;
            case eTutorialTProcedure.TwoStore_StoreCloseBtn:
                m_ChoicedBox = BtnCollider[9];
                m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
                m_Tutorial.SetDialougeNot(word, m_Pos, false, true);


                break;
            case eTutorialTProcedure.TwoStore_End:
                m_Tutorial.SetDialougeFieldOneArrow(word, Vector3.one);
                break;
            //100레벨이후 강화(강화서/상호작용)         //100레벨이후< 캐릭터 스킬업 >
            case eTutorialTProcedure.Character_Open:
            case eTutorialTProcedure.Reinforce_Open:
            case eTutorialTProcedure.SkillUp_Open:
                m_ChoicedBox = BtnCollider[10];	 	                                    //캐릭터		
                m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
                m_Tutorial.SetDialougeOneArrow(word, m_Pos);

                
                break;
            case eTutorialTProcedure.Reinforce_Close1:
                m_ChoicedBox = BtnCollider[4];                                          //강화서
                m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
                m_Tutorial.SetDialougeOneArrow(word, m_Pos);
                
                break;

            //월드맵
            //모험/방어가 뚫렸을 시점에서 던전진입 튜토리얼
            case eTutorialTProcedure.WorldMap_Start:
            case eTutorialTProcedure.MultiDungeon_OpenAdventureBtn:
            case eTutorialTProcedure.BossDungeon_OpenAdventureBtn:
            case eTutorialTProcedure.PVP_OpenAdventureBtn:
            case eTutorialTProcedure.PVPSet_OpenAdventureBtn:
            case eTutorialTProcedure.PVE_OpenAdventureBtn:
       
                m_ChoicedBox = BtnCollider[5];	 	                                    //오픈버튼		
                m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
                m_Tutorial.SetDialougeOneArrow(word, m_Pos);
           
                break;
            //공간워프
            case eTutorialTProcedure.SpaceWarp_Start:
                m_ChoicedBox = BtnCollider[6];
                m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
                m_Tutorial.SetDialougeOneArrow(word, m_Pos);
                break;
            case eTutorialTProcedure.Challenge_FindTreasure:                            //업적목록
            case eTutorialTProcedure.Challenge_BecomeRich:                              //긴급재무
            case eTutorialTProcedure.Challenge_Close:                                   //닫기
            case eTutorialTProcedure.Challenge_Mission_Week:                            //주간임무
            // These steps set the step value but show no dialogue.
            default:
                break;
        }
    }



    /// <summary>
    /// 골드던전이 켜져있는가?
    /// </summary>
    public bool ChkActiveGD()
    {
        bool Ck = false;
        // Checks only the object's own active flag, not whether its parents are active. Index 6 is
        // also the SpaceWarp_Start target.
        if (BtnCollider[6].gameObject.activeSelf == true)
        {
            Ck = true;
        }
        return Ck;
    }

    /// <summary>
    /// 게임시작 첫 어플 진입 시까지 뚫린것을 하나하나 체크해가면서 튜토리얼
    /// </summary>
    /// <param name="word">메세지</param>
    /// <param name="eTarget">타겟</param>
    public void SetTutorial(Vector3 Pos,string word, eTutorialTProcedure eTarget = eTutorialTProcedure.None){
        // Set even when there is no step to run.
        MyQuestMgr.Instance.StartExplainTutorial = true;
        if(eTarget == eTutorialTProcedure.None){//더이상 튜토리얼 할것이 없을때
			return;
        }
		else
		{
	        // Init runs first so the cursor collider is looked up before FuncEnable disables it.
	        Init();
	        FuncEnable(false);
	        m_Tutorial.TutorialAllFunc(false);                                              //UICtrl -튜토리얼도중에 오토기능 끄기.
            m_Tutorial.BlankActive(false);

	        // StartCoroutine needs this component's object to be active.
	        StartCoroutine(TutorialWaitFunc(Pos, word, eTarget));
		}
    }

    /// <summary>
    /// 다음넘어갈 펑션
    /// </summary>
    private void EndReturnFunc(){
		if(m_eInTown == eTutorialTProcedure.None){
			return;
		}
        m_ClickMode = false;

        switch(m_eInTown)
        {
            //도전
            case eTutorialTProcedure.Challenge_Open:
            case eTutorialTProcedure.Challenge_Choice:
            case eTutorialTProcedure.Challenge_Mission:                                 //일일임무
            case eTutorialTProcedure.Challenge_Mission_Close:                           //닫기
                // The chosen box was disabled by FuncEnable(false), so only it becomes clickable.
                // The onClick assignment replaces any earlier handler on that object rather than
                // adding one.
                m_TargetCollider = m_ChoicedBox;
                m_ChoicedBox.enabled = true;
                NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
                UIEventListener.Get(m_ChoicedBox.gameObject).onClick = delegate(GameObject obj){
                    EndProcess();
                };
                break;
            //캐릭터
            case eTutorialTProcedure.Character_Open:
            case eTutorialTProcedure.Character_End:
            //강화/스킬업
            case eTutorialTProcedure.Reinforce_Open:
            case eTutorialTProcedure.Reinforce_Close1:
            case eTutorialTProcedure.Reinforce_Close2:
            case eTutorialTProcedure.SkillUp_Open:
            case eTutorialTProcedure.SkillUp_Close1:
            case eTutorialTProcedure.SkillUp_Close2:

            case eTutorialTProcedure.Quest_OpenBtn:                                     //퀘스트
            case eTutorialTProcedure.Quest_MenuBtn:

            case eTutorialTProcedure.WorldMap_Start:        //월드맵
            case eTutorialTProcedure.TwoStore_OpenStoreBtn://컨펌창 알아보기
            case eTutorialTProcedure.TwoStore_StoreCloseBtn:

                m_TargetCollider = m_ChoicedBox;
                m_ChoicedBox.enabled = true;
                NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
                UIEventListener.Get(m_ChoicedBox.gameObject).onClick = delegate(GameObject obj){
                    EndProcess();
                };
                break;
            //튜토리얼진행과 스킵의 갈림길
            case eTutorialTProcedure.Quest_NpcChoice:

                // The NPC step uses the cursor collider. Its click handler checks the NPC,
                // disables the collider, ends the whole tutorial and restores the buttons itself,
                // without calling EndProcess, so NowTutorialPlaying is not cleared here.
                m_TargetCollider = m_CursurCollider;
                m_ChoicedBox = m_CursurCollider;
                m_ChoicedBox.enabled = true;
                NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, false);
                UIEventListener.Get(m_ChoicedBox.gameObject).onClick = delegate(GameObject obj){
                    MyQuestMgr.Instance.CheckNpc("npc_maid");
                    m_ClickMode = false;
                    if(m_TargetCollider != null){
                        m_TargetCollider.enabled = false;
                        m_TargetCollider = null;
                    }
                    m_Tutorial.EndEventFunc(true);
                    FuncEnable(true);
                };
                break;
            case eTutorialTProcedure.TwoStore_GachaPopup:                //골드뽑기잠그기 팝업
                // Ends the step at once without waiting for a click. The target collider is still
                // null from Init, so nothing is disabled.
                EndProcess();
    		    break;
            case eTutorialTProcedure.Challenge_End:
            case eTutorialTProcedure.TwoStore_End:                                      //<종료창>
            case eTutorialTProcedure.Reinforce_End:                                     //100레벨이후 마지막 진출(강화)
            case eTutorialTProcedure.SkillUp_End:                                       //스킬업 마지막
                // Closing steps end the whole sequence and restore the town buttons.
                EndProcess(true);
                break;

            /*
             *특정던전 진입 튜토리얼
             */
            case  eTutorialTProcedure.MultiDungeon_OpenAdventureBtn:                //어드벤쳐(멀티던전)
            case  eTutorialTProcedure.BossDungeon_OpenAdventureBtn:                 //어드벤쳐(보스던전)
            case eTutorialTProcedure.PVP_OpenAdventureBtn:
            case eTutorialTProcedure.PVPSet_OpenAdventureBtn:
            case eTutorialTProcedure.PVE_OpenAdventureBtn:
            case eTutorialTProcedure.SpaceWarp_Start:
                m_TargetCollider = m_ChoicedBox;
                m_ChoicedBox.enabled = true;
                NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
                UIEventListener.Get(m_ChoicedBox.gameObject).onClick = delegate(GameObject obj) {
                    EndProcess();
                };
                break;
            default:
                break;
        }
        // Set true on every path, including the default case.
        m_ClickMode = true;
    }
    /// <summary>
    /// Finishes the current step. The flag chooses between ending only this step and ending the
    /// whole tutorial.
    /// </summary>
    private void EndProcess(bool EndTutorial = false){
        m_ClickMode = false;
        if(m_TargetCollider != null){
            m_TargetCollider.enabled = false;
            m_TargetCollider = null;
        }

        // When true, the tutorial ends and all town buttons are re-enabled. Otherwise the buttons
        // stay disabled until a later SetTutorial or a full end.
        if(EndTutorial)
        {
            m_Tutorial.EndEventFunc(true);
            FuncEnable(true);
        }
        else
        {
            
            m_Tutorial.EndEventFunc(false);
        }

        if (EndTutorial)
        {
            // Only a full end clears the quest manager's tutorial-playing flag.
            MyQuestMgr.Instance.NowTutorialPlaying = false;
        }
    }
    /// <summary>
    /// Looks up the camera, tutorial and cursor collider once and caches them, then resets the
    /// per-step state.
    /// </summary>
    private void Init(){
        if(m_InTownCam == null){
            m_InTownCam = UIStateMachine.StaticUIMachine.rootCamera;
        }
        if(m_Tutorial == null){
            m_Tutorial = UIStateMachine.StaticUIMachine.Tutorial;
        }
        if(m_CursurCollider == null){
            // The cursor widget must carry a BoxCollider, or the next line throws.
            m_CursurCollider = m_Tutorial.CursorWidget.GetComponent<BoxCollider>();
        }
        m_CursurCollider.enabled = false;
        m_TargetCollider = null;
        m_eInTown = eTutorialTProcedure.None;
        m_ClickMode = false;

        m_Pos = Vector3.zero;
    }
    /// <summary>
    /// Turns every town button collider on or off together, and disables the cursor collider either
    /// way.
    /// </summary>
    public void FuncEnable(bool active){
        for(byte i=0;i<BtnCollider.Length;++i){
            BtnCollider[i].enabled = active;
        }
        if(m_CursurCollider != null){
            m_CursurCollider.enabled = false;
        }
    }
}
