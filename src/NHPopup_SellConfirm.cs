/// <summary>
/// Sell confirmation popup showing a title, a description and a price formatted with thousands
/// separators (1500 shows as 1,500). Yes answers OnOK, while No and Close both answer OnCancel.
/// </summary>
public class NHPopup_SellConfirm : NHGUIPopup<NHPopup_SellConfirm>
{
	public UILabel uiLabTitle;

	public UILabel uiLabDescription;

	public UILabel uiLabPrice;

	public UIButton uiBtnYes;

	public UIButton uiBtnNo;

	public UIButton uiBtnClose;

	protected void Awake()
	{
		base.Awake();
		if (uiBtnYes != null)
		{
			EventDelegate.Add(uiBtnYes.onClick, OnOK);
		}
		if (uiBtnNo != null)
		{
			EventDelegate.Add(uiBtnNo.onClick, OnCancel);
		}
		if (uiBtnClose != null)
		{
			EventDelegate.Add(uiBtnClose.onClick, OnCancel);
		}
	}

	private void ShowWindow(string _strDescription, string _strTitle, int _price)
	{
		uiLabTitle.text = _strTitle;
		uiLabDescription.text = _strDescription;
		uiLabPrice.text = $"{_price:n0}";
	}
}
