/*
 * Drives the player character's in-battle panel: level, HP text and bars, experience bar, face
 * icon, and rows of buff and debuff icons. Init fills the fixed parts from the user and the owning
 * character, builds fixed pools of state icons, and starts a coroutine that polls the owner's HP
 * every frame. An HP change moves the real bar at once while the fake bar trails it over 0.4
 * seconds. BuffModified messages for the owner rebuild the icon rows from its buff list. A pressed
 * buff icon calls OnStateIconPressModified, which opens or closes a popup listing the buffs
 * gathered in tempBuffs.
 */
using System.Collections;
using System.Collections.Generic;
using ZenriMex;
using UnityEngine;

public class NHGUIItem_InGameCharacter : NHMessageObject
{
    /// <summary>
    /// Size of each icon pool; buffs beyond this count get no icon.
    /// </summary>
    protected const int maxDisplayStateIconCount = 10;

    public UILabel uiLevel;
    public UILabel uiHP;
    public UISlider uiHPBar;
    public UISlider uiFakeHPBar;
    public UISlider uiExpBar;
    public GameObject uiFaceIconAnchor;
    public GameObject uiBuffIconAnchor;
    public GameObject uiDebuffIconAnchor;
    public GameObject uiStateIconPrefab;

	protected CharacterControl owner;
    protected IconPackage faceIcon;

    /// <summary>
    /// Value the real bar had before the latest HP change; the fake bar's slide starts from it.
    /// </summary>
    protected float prevHPRate;

    protected UIGrid uiBuffGrid = null;
    protected UIGrid uiDebuffGrid = null;
    protected NHGUIItem_InGameStateIcon[] buffIcons = new NHGUIItem_InGameStateIcon[maxDisplayStateIconCount];
    protected NHGUIItem_InGameStateIcon[] debuffIcons = new NHGUIItem_InGameStateIcon[maxDisplayStateIconCount];
    /// <summary>
    /// Every buff that passed the icon filter, including those beyond the shown slots; this list is
    /// what the popup receives.
    /// </summary>
    protected List<Buff> tempBuffs = new List<Buff>();

    public override bool GameMessageProc(eGameMessage messageType, object arg1, object arg2)
    {
        switch (messageType)
        {
            case eGameMessage.BuffModified:
                {
                    // The message is consumed for any character, but icons rebuild only for the
                    // owner.
                    CharacterControl character = arg1 as CharacterControl;
                    if(this.owner == character)
                        OnBuffModified();
                    return true;
                }
        }

        return base.GameMessageProc(messageType, arg1, arg2);
    }
    protected override void Awake()
    {
        base.Awake();

        if (NHMessageObjectManager.Instance != null)
        {
            NHMessageObjectManager objManager = NHMessageObjectManager.Instance;
            objManager.SubscribeToMessage(eGameMessage.BuffModified, this);
        }
    }

    public void Init(User user, CharacterControl owner)
    {
		this.owner = owner;

		if (uiLevel != null)
		{
            uiLevel.text = user.Level.ToString();
        }

		if (uiHP != null)
		{
            uiHP.text = string.Format("{0} / {1}", owner.NowHP, owner.HP);
        }

        float hpRate = (float)owner.NowHP / (float)owner.HP;

        if (uiHPBar != null)
		{
            uiHPBar.value = hpRate;
        }

        if (uiFakeHPBar != null)
        {
            uiFakeHPBar.gameObject.SetActive(true);
            uiFakeHPBar.value = hpRate;
        }

        if (uiExpBar != null)
        {
            uiExpBar.value = 0f;

            // Only levels 1 to 69 have a next level to measure progress against; at other levels
            // the bar stays at 0.
            if (user.Level >= 1 && user.Level < 70)
            {
                int levelTotalExp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(user.Level);
                int nextLevelTotalExp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(user.Level + 1);

                // Progress within the current level from cumulative totals: with 1000 needed for
                // this level, 1500 for the next and 1200 earned, (1200 - 1000) / 500 = 0.4.
                float expRate = (float)(user.Exp - levelTotalExp) / (float)(nextLevelTotalExp - levelTotalExp);
                uiExpBar.value = expRate;
            }
        }

        if (uiFaceIconAnchor != null)
        {
            faceIcon = IconPackage.Load(uiFaceIconAnchor, "FaceIcon");

            if (faceIcon != null)
            {
                int kindID = (int)user.MainCharacter.KindID;
                faceIcon.SetIcon(IconPackage.eIconType.CharacterFace_Cricle, kindID);
            }
        }

        if (uiBuffIconAnchor != null)
        {
            if (uiStateIconPrefab != null)
            {
                // Builds the whole pool here, hidden; OnBuffModified later shows and fills slots
                // in order.
                for (int i = 0; i < maxDisplayStateIconCount; ++i)
                {
                    GameObject go = NGUITools.AddChild(uiBuffIconAnchor, uiStateIconPrefab);
                    if (go != null)
                    {
                        buffIcons[i] = go.GetComponent<NHGUIItem_InGameStateIcon>();
                        go.SetActive(false);
                    }
                }
            }
            uiBuffGrid = uiBuffIconAnchor.GetComponent<UIGrid>();
        }

        if (uiDebuffIconAnchor != null)
        {
            if (uiStateIconPrefab != null)
            {
                for (int i = 0; i < maxDisplayStateIconCount; ++i)
                {
                    GameObject go = NGUITools.AddChild(uiDebuffIconAnchor, uiStateIconPrefab);
                    if (go != null)
                    {
                        debuffIcons[i] = go.GetComponent<NHGUIItem_InGameStateIcon>();
                        go.SetActive(false);
                    }
                }
            }
            uiDebuffGrid = uiDebuffIconAnchor.GetComponent<UIGrid>();
        }

        // Started by name so that it can be stopped by the same name.
        StartCoroutine("UpdatingHPBar");
    }

    void OnDiable()
    {
        StopCoroutine("UpdatingHPBar");
    }

    IEnumerator UpdatingHPBar()
    {
        if (owner == null || uiHP == null || uiHPBar == null || uiFakeHPBar == null)
            yield break;

        // -1 means no slide is running; 0 or more is the time into the current slide.
        float hpBarTime = -1f;
        float hpBarTimeConst = 0.4f;

        while (enabled)
        {
            float tempHPRate = 0f;

            // A max HP of zero reads as an empty bar instead of dividing by zero.
            if (owner.HP != 0)
            {
                tempHPRate = (float)owner.NowHP / (float)owner.HP;
            }

            // An HP change jumps the real bar, refreshes the text and restarts the slide from the
            // old bar value.
            if (tempHPRate != uiHPBar.value)
            {
                prevHPRate = uiHPBar.value;
                uiHPBar.value = tempHPRate;
                uiHP.text = string.Format("{0} / {1}", owner.NowHP, owner.HP);
                hpBarTime = 0f;
            }

            if (hpBarTime != -1f)
            {
                hpBarTime += Time.deltaTime;

                // After 0.4 s the fake bar snaps to the real one, and sliding stops until HP
                // changes again.
                if (hpBarTime >= hpBarTimeConst)
                {
                    uiFakeHPBar.value = uiHPBar.value;
                    hpBarTime = -1f;
                }
                else
                {
                    uiFakeHPBar.value = Mathf.Lerp(prevHPRate, uiHPBar.value, hpBarTime / hpBarTimeConst);
                }
            }

            yield return null;
        }
    }

    void OnBuffModified()
    {
        if (owner == null)
            return;

        // Rebuilds both rows from scratch: slots are refilled in list order, and the slots left
        // over are hidden afterwards.
        LinkedList<Buff> buffList = owner.AllBuffList;

        int buffCount = 0;
        int debuffCount = 0;
        tempBuffs.Clear();
        for(LinkedListNode<Buff> node = buffList.First; node != null; node = node.Next)
        {
            Buff buff = node.Value;

            // Passive buffs, and buffs with no icon row or an icon value of "0", get no icon and
            // are also left out of the popup list.
            if (buff.IsPassiveBuf) continue;

            DataBuffIcon iconData = TableData<TableBuffIcon, DataBuffIcon>.Instance.Find(buff.BuffType, buff.BufOptID);
            if (iconData == null || iconData.Icon == "0")
                continue;

            tempBuffs.Add(buff);
            // An icon row whose Buff field is 1 goes to the buff row; any other value goes to the
            // debuff row.
            if (iconData.Buff == 1)
            {
                if (buffCount >= maxDisplayStateIconCount) continue;

                buffIcons[buffCount].gameObject.SetActive(true);
                buffIcons[buffCount].Init(this, buff, iconData.Icon);
                buffCount++;
            }
            else
            {
                if (debuffCount >= maxDisplayStateIconCount) continue;

                debuffIcons[debuffCount].gameObject.SetActive(true);
                debuffIcons[debuffCount].Init(this, buff, iconData.Icon);
                debuffCount++;
            }
        }


        for (int i = buffCount; i < buffIcons.Length; ++i)
        {
            buffIcons[i].gameObject.SetActive(false);
        }

        for (int i = debuffCount; i < debuffIcons.Length; ++i)
        {
            debuffIcons[i].gameObject.SetActive(false);
        }

        // The grids re-lay out their children so that hidden slots leave no gaps.
        if (uiBuffGrid != null)
        {
            uiBuffGrid.repositionNow = true;
        }

        if (uiDebuffGrid != null)
        {
            uiDebuffGrid.repositionNow = true;
        }
    }

    public void OnStateIconPressModified()
    {
        bool bPressed = false;

        // Only buff icons are checked. The popup opens while any visible one is held and closes
        // once none is.
        for (int i = 0; i < buffIcons.Length; ++i)
        {
            if(buffIcons[i].gameObject.activeSelf && buffIcons[i].Pressed)
            {
                if (NHGUIPopup<NHPopup_InGameStateIcon>.isVisible == false)
                {
                    NHGUIPopup<NHPopup_InGameStateIcon>.Show(tempBuffs);
                }
                bPressed = true;
                break;
            }
        }

        if (bPressed == false && NHGUIPopup<NHPopup_InGameStateIcon>.isVisible == true)
        {
            NHGUIWindow.Hide(NHGUIPopup<NHPopup_InGameStateIcon>.PopupName, false);
        }
    }
}
