/*
 * Builds and drives the in-game HUD. Awake creates each optional widget prefab under its anchor,
 * keeps the widget's component, and wires the camera and auto-play buttons. Game code then calls
 * the Init methods to bind widgets to characters, skills, bosses and stage data, and the Show/Hide
 * methods to forward calls to them. Each forwarding method does nothing when its widget is null,
 * so a missing anchor or prefab turns that feature off. AppearHUD and DisappearHUD fade the HUD
 * through its own alpha tween and broadcast a message to every message object. SetCinemaicMode
 * pairs those fades with the cinematic overlay, and the summon methods use it to hide the HUD
 * while a summon plays.
 */
using System;

using ZenriMex;


using UnityEngine;

using Random = UnityEngine.Random;

public class NHGameHUD : NHBaseGameHUD
{
    public UIButton uiCameraButton;
    public UILabel uiCameraDesc;    
    public GameObject cinemaicView;

    public UIButton uiAutoPlayButton;
    public GameObject[] uiAutoPlayButtonStates;

    public NHGUIInGameSummonSkill uiSummonSkill;

	public GameObject uiCharacterAnchor;
    public GameObject uiCharacterPrefab;

    public GameObject uiCharacterSkillAnchor;
    public GameObject uiCharacterSkillPrefab;

	public GameObject uiBossHPAnchor;
    public GameObject uiBossHPPrefab;

    public GameObject uiComboAnchor;
    public GameObject uiComboPrefab;

    public GameObject uiLogMessageAnchor;
    public GameObject uiLogMessagePrefab;

    public GameObject uiStageIntroAnchor;
    public GameObject uiStageIntroPrefab;
    
    public NHGUIInGameSummonSM uiSummonSM;
    public NHGUIInGameBossIntro uiBossIntro;

    public UILabel uiStageName;

    /// <summary>
    /// Read from this object in Awake. AppearHUD plays it forward; DisappearHUD either reverses it
    /// or writes its value straight to zero.
    /// </summary>
    protected TweenAlpha gameHUDAlphaTweener;
    /// <summary>
    /// Taken from cinemaicView in Awake. It is null when the view is unset or has no TweenAlpha,
    /// and every use checks for that.
    /// </summary>
    protected TweenAlpha cinematicViewAlphaTweener;

	/// <summary>
	/// Each of these components exists only when its anchor and prefab were both set and the new
	/// child carries the component type.
	/// </summary>
	protected NHGUIItem_InGameCharacter uiCharacter;
	protected NHGUIItem_InGameCharacterSkill uiCharacterSkill;
	protected NHGUIItem_InGameBossHP uiBossHP;
   
    protected NHGUIInGameCombo uiCombo;

    protected NHGUIInGameLogMessage uiLogMessage;

    protected NHGUIInGameStageIntro uiStageIntro;

    protected override void Awake()
    {
        base.Awake();

        if (uiCameraButton != null)
        {
            EventDelegate.Add(uiCameraButton.onClick, OnCameraButtonClick);            
        }

        if (cinemaicView != null)
	    {		
			cinematicViewAlphaTweener = cinemaicView.GetComponent<TweenAlpha>();
	    }

        if (uiAutoPlayButton != null)
        {
            EventDelegate.Add(uiAutoPlayButton.onClick, OnAutoPlayButtonClick);
        }

        if (uiCharacterAnchor != null && uiCharacterPrefab != null)
        {
			// NGUITools.AddChild instantiates the prefab as a child of the anchor, so the widget
			// inherits the anchor's place in the UI hierarchy.
			GameObject uiCharacterGO = NGUITools.AddChild(uiCharacterAnchor, uiCharacterPrefab);
			if( uiCharacterGO != null )
			{
				uiCharacter = uiCharacterGO.GetComponent<NHGUIItem_InGameCharacter>();
			}
        }

        if (uiCharacterSkillAnchor != null && uiCharacterSkillPrefab != null)
        {
			GameObject uiCharacterSkillGO = NGUITools.AddChild(uiCharacterSkillAnchor, uiCharacterSkillPrefab);
			if( uiCharacterSkillGO != null )
			{
				uiCharacterSkill = uiCharacterSkillGO.GetComponent<NHGUIItem_InGameCharacterSkill>();
			}
        }

		if (uiBossHPAnchor != null && uiBossHPPrefab != null)
        {
			GameObject uiBossHPGO = NGUITools.AddChild(uiBossHPAnchor, uiBossHPPrefab);
			if( uiBossHPGO != null )
			{
				uiBossHP = uiBossHPGO.GetComponent<NHGUIItem_InGameBossHP>();

				// 최초엔 보이면 안된다.
				uiBossHPGO.SetActive(false);
			}
        }
        
        if (uiComboAnchor != null && uiComboPrefab != null)
        {
            GameObject uiComboGO = NGUITools.AddChild(uiComboAnchor, uiComboPrefab);
            if (uiComboGO != null)
            {
                uiCombo = uiComboGO.GetComponent<NHGUIInGameCombo>();
                // Like the boss HP bar, the combo widget starts inactive, so it is not visible
                // when the stage begins.
                uiComboGO.SetActive(false);
            }
        }

        if (uiLogMessageAnchor != null && uiLogMessagePrefab != null)
        {
            GameObject uiLogMessageGO = NGUITools.AddChild(uiLogMessageAnchor, uiLogMessagePrefab);
            if (uiLogMessageGO != null)
            {
                uiLogMessage = uiLogMessageGO.GetComponent<NHGUIInGameLogMessage>();
                // Unlike the other created widgets, the log message widget is left active from the
                // start.
                uiLogMessageGO.SetActive(true);
            }
        }
        
        gameHUDAlphaTweener = GetComponent<TweenAlpha>();

        if (uiSummonSM != null)
        {
            // Only the parent container is activated here; the summon widget's own active state is
            // left as authored.
            Transform parent = uiSummonSM.transform.parent;
            parent.gameObject.SetActive(true);
        }

        if (uiBossIntro != null)
        {
            // The boss intro's container is turned on, but the intro itself is switched off until
            // ShowBossIntro is called.
            Transform parent = uiBossIntro.transform.parent;
            parent.gameObject.SetActive(true);
            uiBossIntro.gameObject.SetActive(false);
        }

        if (uiStageIntroAnchor != null && uiStageIntroPrefab != null)
        {
            GameObject uiStageIntroGO = NGUITools.AddChild(uiStageIntroAnchor, uiStageIntroPrefab);
            if (uiStageIntroGO != null)
            {
                uiStageIntro = uiStageIntroGO.GetComponent<NHGUIInGameStageIntro>();
                uiStageIntroGO.SetActive(false);
            }
        }
        
    }

    /// <summary>
    /// Only refreshes the label from the global camera mode; no camera state is changed.
    /// </summary>
    public void InitCamera()
    {
        UpdateCameraDesc();        
    }

    void OnCameraButtonClick()
    {
		// The label is rebuilt after SetCameraMode, so it reads GlobalData's camera mode as the
		// call left it.
		SingletonUtil<CameraMgr>.Instance.ControlCam.SetCameraMode(true);
        UpdateCameraDesc();
    }

    void OnChatButtonClick()
    {
        NHGUIPopup<NHPopup_Chat>.Show();        
    }

    void UpdateCameraDesc()
    {
        if (uiCameraDesc != null)
        {
            // Any mode other than the three listed leaves the label text unchanged.
            switch (GlobalData.Instance.m_eCameraMode)
            {
                case eCameraMode.CM_Auto:
                    uiCameraDesc.text = TextLoader.Get(eCommon.CAMERA_AUTO);
                    break;
                case eCameraMode.CM_ZoomIn:
                    uiCameraDesc.text = TextLoader.Get(eCommon.CAMERA_ZOOM);
                    break;
                case eCameraMode.CM_ZoomOut:
                    uiCameraDesc.text = TextLoader.Get(eCommon.CAMERA_WIDE);
                    break;
				default:
					break;
            }
        }
    }

    /// <summary>
    /// Turns on exactly the state object whose index equals the mode's byte value and turns the
    /// rest off. With three objects and a mode value of 1, index 1 is shown and indices 0 and 2 are
    /// hidden. A value at or past the array length hides them all.
    /// </summary>
    public void UpdateAutoPlayButtonState(eAutoMode type)
    {
        for(int i=0; i<uiAutoPlayButtonStates.Length; ++i)
        {
            if(i == (byte)type)
            {
                uiAutoPlayButtonStates[i].SetActive(true);
            }
            else
            {
                uiAutoPlayButtonStates[i].SetActive(false);
            }            
        }      
    }

    public void InitSummonSkill(CharacterControl owner, SkillMgr skillManager)
    {
        if (uiSummonSkill != null)
        {
            uiSummonSkill.Init(owner, skillManager);
        }
    }

    /// <summary>
    /// The mode is not changed here. AutoPlayModeChanged is broadcast with no sender or arguments,
    /// and listeners react to it. The button's look changes only through UpdateAutoPlayButtonState.
    /// </summary>
    void OnAutoPlayButtonClick()
    {
        if (NHMessageObjectManager.Instance != null)
        {
            NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.AutoPlayModeChanged, null, null);
        }
    }

    public void InitCharacter(User user, CharacterControl owner)
    {
        if (uiCharacter != null)
        {
            uiCharacter.Init(user, owner);
        }
    }

    public void InitCharacterSkill(CharacterControl owner)
    {
        if (uiCharacterSkill != null)
        {
            uiCharacterSkill.Init(owner);
        }
    }
    
    public void InitBossHP(Npc owner, int hpBarCount)
    {
		if( uiBossHP != null )
		{
        	uiBossHP.Init(owner, hpBarCount);
		}
    }

    public void ShowBossHPBar()
    {
		if( uiBossHP != null )
		{
        	uiBossHP.Show();
		}
    }

    public void HideBossHPBar()
    {
		if( uiBossHP != null )
		{
        	uiBossHP.Hide();
		}
    }

    public void InitSummonSM(SkillMgr skillManager)
    {
        if (uiSummonSM != null)
        {
            uiSummonSM.Init(skillManager);
        }
    }

    /// <summary>
    /// Cinematic mode is entered first, which fades the HUD out and brings in the overlay. The
    /// summon widget is then shown for the given id.
    /// </summary>
    public void ShowSummonSM(int summonID)
    {
        SetCinemaicMode(true);
        
        if (uiSummonSM != null)
        {
            uiSummonSM.Show(summonID);
        }
    }   

    /// <summary>
    /// Cinematic mode is left first: the HUD fades back in, and the overlay fades out and
    /// deactivates when its tween ends. The optional callback goes to the widget's Hide and is null
    /// by default.
    /// </summary>
    public void HideSummonSM(Action callbackOnFinished = null)
    {
        SetCinemaicMode(false);
        
        if (uiSummonSM != null)
        {
            uiSummonSM.Hide(callbackOnFinished);
        }
    }

    /// <summary>
    /// Skips every tween. The overlay is deactivated at once and the widget hidden, but AppearHUD
    /// is not called, so the HUD keeps whatever visibility it had.
    /// </summary>
    public void HideSummonSMImmediately()
    {
        if (cinemaicView != null)
        {
            cinemaicView.gameObject.SetActive(false);
        }
        
        if (uiSummonSM != null)
        {
            uiSummonSM.HideImmediately();
        }
    }

    public void AppearHUD()
    {
        // The component's enabled flag follows HUD visibility: true here, false in DisappearHUD.
        this.enabled = true;

        if (gameHUDAlphaTweener != null)
        {
            gameHUDAlphaTweener.PlayForward();
        }

        if (NHMessageObjectManager.Instance != null)
        {
            NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.GameHUDAppeared, null, null);
        }
    }

    public void DisappearHUD(bool immediately = false)
    {
        this.enabled = false;

        if (immediately)
        {
            if (gameHUDAlphaTweener != null)
            {
                // Writing 0 to the tween value sets zero alpha at once instead of animating the
                // fade.
                gameHUDAlphaTweener.value = 0f;
            }
        }
        else
        {
            if (gameHUDAlphaTweener != null)
            {
                gameHUDAlphaTweener.PlayReverse();
            }
        }

        // The disappear message goes out in both branches, so listeners hear it before a reverse
        // fade has finished.
        if (NHMessageObjectManager.Instance != null)
        {
            NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.GameHUDDisappeared, null, null);
        }
    }

    /// <summary>
    /// Enabling fades the HUD out, activates the overlay, then fades the overlay in. Disabling
    /// fades the HUD back in and reverses the overlay fade. NGUI's SetOnFinished replaces the
    /// tween's callbacks. The empty callback on enable therefore removes a deactivate callback left
    /// by an earlier disable, which would otherwise switch the overlay off as soon as it faded in.
    /// </summary>
    public void SetCinemaicMode(bool enable)
    {
        if (enable)
        {
            DisappearHUD(false);

            if (cinemaicView != null)
            {
                cinemaicView.SetActive(true);
            }

            if (cinematicViewAlphaTweener != null)
            {
                cinematicViewAlphaTweener.SetOnFinished(() =>
                {
                });

                cinematicViewAlphaTweener.PlayForward();
            }
        }
        else
        {
            AppearHUD();

            if (cinematicViewAlphaTweener != null)
            {
                // The deactivate callback is set before PlayReverse, so it is already in place
                // when the reverse fade ends.
                cinematicViewAlphaTweener.SetOnFinished(() =>
                {
                    if (cinemaicView != null)
                    {
                        cinemaicView.SetActive(false);
                    }
                });
            }

            if (cinematicViewAlphaTweener != null)
            {
                cinematicViewAlphaTweener.PlayReverse();
            }
        }
    }

    public void ShowBossIntro(string bossName, string bossDesc)
    {
        if (uiBossIntro != null)
        {
            uiBossIntro.Show(bossName, bossDesc);
        }
    }

    public void HideBossIntro()
    {
        if (uiBossIntro != null)
        {
            uiBossIntro.Hide();
        }
    }

    public void ShowCombo(int comboCount)
    {
        if (uiCombo != null)
        {
            uiCombo.ShowCombo(comboCount);
        }
    }

    public void HideCombo(bool immediately)
    {
        if (uiCombo != null)
        {
            uiCombo.HideCombo(immediately);
        }
    }

    public void ShowLogMessage(string text, Color color)
    {
        if (uiLogMessage != null)
        {
            uiLogMessage.ShowLogMessage(text, color);
        }
    }

    public void ShowStageIntro(string stageName)
    {
        if (uiStageIntro != null)
        {
            uiStageIntro.ShowStageIntro(stageName);
        }
    }

    /// <summary>
    /// Activates the label and sets its text; does nothing when no label is assigned.
    /// </summary>
    public void InitStageName(string name)
    {
        if (uiStageName != null)
        {
            uiStageName.gameObject.SetActive(true);
            uiStageName.text = name;
        }
    }
}
