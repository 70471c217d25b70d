using UnityEngine;
using ZenriMex;

/// <summary>
/// 보상 아이콘 패키지 (eResourceFile.REWARDITEM_PACKAGE 프리팹).
/// 보상 종류와 ID로 아이콘(IconPackage)을 붙이고, 수량과 보상 이름/설명을 가진다.
/// </summary>
public class RewardItemPackage : MonoBehaviour
{
	[Tooltip("아이콘이 붙을 위치. 비어 있으면 자신에게 붙인다.")]
	public GameObject uiGoIconAnchor;
	public UILabel uiLabCount;

	private IconPackage loadedIcon = null;

	public string rwdItemName { get; private set; }
	public string rwdItemDesc { get; private set; }

	public void SetRewardItem(eRewardType _type, int _id, int _count)
	{
		if (null == loadedIcon)
			loadedIcon = IconPackage.Load(uiGoIconAnchor != null ? uiGoIconAnchor : gameObject, "icon");
		if (null != loadedIcon)
			loadedIcon.SetIcon(NHConvert.ToIconType(_type), _id);

		if (null != uiLabCount)
			uiLabCount.text = _count.ToString();

		string strName;
		string strDesc;
		LoadedTextInfo(out strName, out strDesc, _type, _id);
		rwdItemName = strName;
		rwdItemDesc = strDesc;
	}

	/// <summary>
	/// 보상 종류/ID의 이름과 설명. 모르는 종류는 빈 문자열.
	/// </summary>
	public static void LoadedTextInfo(out string _name, out string _desc, eRewardType _type, int _id)
	{
		_name = string.Empty;
		_desc = string.Empty;

		if (_type == eRewardType.Summons)
		{
			DataSummons data = TableData<TableSummons, DataSummons>.Instance.Find(_id);
			if (data != null)
			{
				_name = data.GetStrName();
				_desc = data.GetStrDesc();
			}
		}
		else if (_type == eRewardType.Equip || _type == eRewardType.Item)
		{
			DataItem data = TableData<TableItem, DataItem>.Instance.Find(_id);
			if (data != null)
			{
				_name = data.GetStrName();
				_desc = data.GetStrDesc();
			}
		}
		else if (_type == eRewardType.Gold)
			_name = TextLoader.Get(eCommon.GOLD);
		else if (_type == eRewardType.Mana)
			_name = TextLoader.Get(eCommon.MANA);
		else if (_type == eRewardType.Cash)
			_name = TextLoader.Get(eCommon.CASH);
		else if (_type == eRewardType.Ticket)
			_name = TextLoader.Get(eCommon.TICKET);
	}
}
