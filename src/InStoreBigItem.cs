/*
 * Fills in one large store entry for an in-app product. Awake sets the bonus title, SetDrawItem
 * looks up the product by m_Code and writes either the plain price or the struck-through sale
 * price, and OnDrawFunc later passes the same code to the stored callback. SetDrawItem must run
 * before OnDrawFunc, or no callback exists.
 */
using UnityEngine;
using System;
using System.Text;
using ZenriMex;
using ProtoData;
using static CommonPopUp;

public class InStoreBigItem : MonoBehaviour {
	public int m_Code;
	public SaleGroup m_saleGroup;
	public UILabel m_TitleTxt;
	public UILabel m_RangeTxt;			//限定텍스트
	public UISprite m_RangeIcon;
	public UILabel m_PriceTxt;
	public UISprite m_PriceIcon;

	private INAPTableProto.InApprotoInfo m_InAppInfo;
	private Action<InStoreSmallItem.eStoreItem, int> m_DrawFunc;
	private StringBuilder m_txt = new StringBuilder ();

	[Serializable]
	public struct SaleGroup{
		public GameObject m_Parent;
		public UILabel m_Sale;
	}
	#region === Mono Method
	/// <summary>
	/// When a child named Label_Bonus exists, it replaces the label assigned to m_TitleTxt and gets
	/// the localized bonus title; otherwise the assigned label is kept.
	/// </summary>
	void Awake() {
		//Label_Bonus
		Transform _tf = transform.FindChild("Label_Bonus");
		if (_tf != null) {
			m_TitleTxt = _tf.GetComponent<UILabel>();
			m_TitleTxt.text = LocalizeArdor.GetUIString("UI_LIMITSTORE_BONUS_TITLE","UI_ST");
		}
	}
	#endregion

	/// <summary>
	/// ItemData 초기화
	/// </summary>
	private void Init(){
		//할인정보
		NGUITools.SetActive(m_saleGroup.m_Parent,false);
		m_saleGroup.m_Sale.text = string.Empty;

		m_PriceTxt.text = string.Empty;
	}

	public void SetDrawItem(Action<InStoreSmallItem.eStoreItem,int> _drwaFunc = null){
		// A negative code leaves the entry untouched, including any callback stored earlier.
		// Convert.ToByte throws OverflowException above 255, so usable codes lie in 0 to 255.
		if (m_Code < 0) return;
		Init();
		m_InAppInfo = ProtoData.INAPTableProto.GetInfo(Convert.ToByte(m_Code));
		m_DrawFunc = _drwaFunc;

		ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
		ZenriMex.EventList list = user.evnetList;
		ZenriMex.EventInfo info = new ZenriMex.EventInfo();
		
		// Empties the shared builder so text from an earlier call does not come before the new
		// price.
		m_txt.Remove(0,m_txt.Length);
		bool isRunning = list.GetEventInfo(ZenriMex.eEventType.ShopSale,ref info);
		// The struck-through old price is shown only while the ShopSale event runs and a
		// positive sale price exists; otherwise the plain price, e.g. 12000 shows as "12,000".
		if(isRunning && m_InAppInfo.m_CDPay_Sale > 0){
			m_txt.AppendFormat("[FF0000][s]{0}[/s][-] -> {1}", String.Format("{0:n0}", m_InAppInfo.m_CDPay), String.Format("{0:n0}", m_InAppInfo.m_CDPay_Sale));
			m_PriceTxt.text = m_txt.ToString();
		}
		else{
			m_PriceTxt.text = string.Format("{0:n0}", m_InAppInfo.m_CDPay);
		}
	}
	public void OnDrawFunc(){
		if (m_DrawFunc != null) {
			// Sends the stored code tagged as InApp; nothing happens unless SetDrawItem stored a
			// callback.
			m_DrawFunc (InStoreSmallItem.eStoreItem.InApp, m_Code);
		}
	}
	/// <summary>
	/// ItemData 정보를 쓰기 객체화 - override
	/// </summary>
	/// <param name="info">Info.</param>
	/// <param name="func">Func.</param>
	public virtual void SetItem(INAPTableProto.InApprotoInfo info = null, Container_Store.InAppFunc func = null){

	}
}
