/*
 * Fills one reward row with an icon plus name and description labels, taken from a summon, a
 * monster, an equip item or a reward list entry. Each SetReward overload attaches a reward icon
 * package under the anchor on its first call and reuses it afterwards. This lets the overloads be
 * mixed on the same row.
 */
using UnityEngine;
using ZenriMex;

public class NHGUIItem_DungeonRewardList : MonoBehaviour {
	public enum	eType	{
		InValid = -1,
		ScenarioGame,
		Max,
	}
	
	public	GameObject		uiGoIconAnchor;
    public UILabel uiLabName;
    public UILabel uiLabDesc;

    private RewardItemPackage loadedIcon;
	eType							itemType;
	
	DataRWDList		info;

    private void Awake() {

    }

    public bool SetReward(DataSummons _summons) {
        if (null == loadedIcon) {
            loadedIcon = NHCommonUtils.AttachRewardItemPackage(uiGoIconAnchor, "icon");
        }
        loadedIcon.SetRewardItem(eRewardType.Summons, _summons.ID, 1);

        uiLabName.text = _summons.GetStrName();
        uiLabDesc.text = _summons.GetStrDesc();

        return true;
    }

    /// <summary>
    /// The icon is the summon found through the monster's SUMMON_NUM, while the labels show the
    /// monster's own name and description.
    /// </summary>
    public bool SetReward(DataMonster _monster) {
        if (null == loadedIcon) {
            loadedIcon = NHCommonUtils.AttachRewardItemPackage(uiGoIconAnchor, "icon");
        }
        DataSummons datasummon = TableData<TableSummons, DataSummons>.Instance.Find(_monster.SUMMON_NUM);
        loadedIcon.SetRewardItem(eRewardType.Summons, datasummon.ID, 1);

        uiLabName.text = _monster.GetStrName();
        uiLabDesc.text = _monster.GetStrDesc();

        return true;
    }

    public bool SetReward(DataItem _equip) {
        if (null == loadedIcon) {
            loadedIcon = NHCommonUtils.AttachRewardItemPackage(uiGoIconAnchor, "icon");
        }
        loadedIcon.SetRewardItem(eRewardType.Equip, _equip.m_ID, 1);
        uiLabName.text = _equip.GetStrName();
        uiLabDesc.text = _equip.GetStrDesc();

        return true;
	}

	/// <summary>
	/// The icon takes the entry's type, ID and amount. Labels change only for Equip and Summons,
	/// whose IDs are looked up in their tables; other reward types keep whatever text the labels
	/// already had.
	/// </summary>
	public bool SetReward( DataRWDList _rewardInfo) {
		if(null == loadedIcon) {
            loadedIcon = NHCommonUtils.AttachRewardItemPackage(uiGoIconAnchor, "icon");
        }
        loadedIcon.SetRewardItem(_rewardInfo.RWD_Type, _rewardInfo.ID_VL, _rewardInfo.RWD_VL);

        if (_rewardInfo.RWD_Type == eRewardType.Equip) {
            DataItem _equip = TableData<TableItem, DataItem>.Instance.Find(_rewardInfo.ID_VL);
            uiLabName.text = _equip.GetStrName();
            uiLabDesc.text = _equip.GetStrDesc();
        }
        else if (_rewardInfo.RWD_Type == eRewardType.Summons) {
            DataSummons _summons = TableData<TableSummons, DataSummons>.Instance.Find(_rewardInfo.ID_VL);
            uiLabName.text = _summons.GetStrName();
            uiLabDesc.text = _summons.GetStrDesc();
        }
        return true;
    }

    public void ReflashState(bool _onlyBody = true) {
    }
}
