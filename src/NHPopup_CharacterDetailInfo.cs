/*
 * A popup that shows a character's skill level, skill name and skill description at the current
 * and next level, plus the skill icon.
 */
using ZenriMex;
using UnityEngine;

public class NHPopup_CharacterDetailInfo :  NHGUIPopup<NHPopup_CharacterDetailInfo>
{	
    public UILabel uiLabSkillLevel = null;
    public UILabel uiLabSkillName = null;
    public UILabel uiLabSkillCurrentDesc = null;
    public UILabel uiLabSkillNextDesc = null;
    
    public UIButton uiBtnClose = null;
    public GameObject uiGoIconAnchor = null;

    private IconPackage loadedIcon = null;

    //-----------------------------------------------------------------------------------------------------------
    protected void Awake()
    {    
        base.Awake();

        if (null != uiBtnClose)
        {
            EventDelegate.Add(uiBtnClose.onClick, OnCancel);
        }
    }

    void ShowWindow(Character _char)
    {
        uiLabSkillLevel.text        = NHCommonUtils.Fmt(TextLoader.Get(eCommon.GLOBAL_LEVEL), _char.Level);
        uiLabSkillName.text         = _char.GetStrSkillName();
        uiLabSkillCurrentDesc.text  = _char.GetStrSkillDesc(_char.Level);
        // The next-level text comes from Level+1; for a level 4 character this shows the level 5
        // description.
        uiLabSkillNextDesc.text     = _char.GetStrSkillDesc(_char.Level+1);
        
        if (null == loadedIcon)
        {
            // The icon package is attached once and reused, so repeated shows only swap the icon.
            loadedIcon = NHCommonUtils.AttachIconPackage(uiGoIconAnchor, "icon");
        }        
        loadedIcon.SetIcon(IconPackage.eIconType.CharacterSkill_Circle, (int)_char.KindID);
    }
}
