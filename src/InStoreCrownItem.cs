/*
 * Sets up one crown store slot in one of three modes: a free offerwall entry, a crown pack from a
 * VCInfo, or a daily pass from a DailyPayInfo. Each setter first calls Init to clear every label
 * and hide every optional widget. It then turns on its own background and stores the matching
 * purchase routine in m_Purchase. SetClickFunc runs that routine, which calls the C2SModule
 * purchase or promotion API and logs a failure.
 */
using UnityEngine;
using System;
using System.Text;
using ZenriMex;
using static CommonPopUp;
using MiniJSON;

public class InStoreCrownItem : MonoBehaviour {

	public UIButton m_ubCrown;
	public UILabel m_ulName;
	public UILabel m_ulUnit;
	public UILabel m_ulValue;
	public UISprite m_usIcon;
	public UIWidget m_uwCommuter;
	public UISprite m_usCommuterIcon;
	public UILabel m_ulCommuterCount;
	public UISprite m_usCommuterCount;
	public UISprite m_usCommuterFirst;
	public UISprite m_usBouns;
	public UILabel m_ulBouns;
	public GameObject m_goBg;
	public GameObject m_goBgOff;
	public GameObject m_goBgNormal;

	private VCInfo m_InAppInfo;
	private DailyPayInfo m_DailyPay;
	
	private Action m_Purchase;
	private StringBuilder m_txt = new StringBuilder ();
	private PopupSet m_popUpSet = new PopupSet();

	public DailyPayInfo DailyPay{
		get{ return m_DailyPay; }
	}
	/*CPI*/
	public void SetCrownCPI ()
	{
		Init();
		m_Purchase = VCCPIFunc;
		// The button tweens the background that belongs to this mode; the pack mode uses
		// m_goBgNormal instead.
		m_ubCrown.tweenTarget = m_goBg;
		NGUITools.SetActive(m_goBg, true);
		m_ulName.text = LocalizeArdor.GetUIString("LOGIN_FREE_CROWN", "UI_ST");
		m_usIcon.spriteName = "Icon_Crown01";
		NGUITools.SetActive(m_usIcon.gameObject, true);
		NGUITools.SetActive(this.gameObject, true);
	}
	public void SetCrownItem (VCInfo _vcInfo, int idx)
	{
		Init ();
		m_InAppInfo = _vcInfo;
		m_Purchase = VCCrownFunc;
		m_ubCrown.tweenTarget = m_goBgNormal;
		NGUITools.SetActive(m_goBgNormal, true);

		m_txt.Length = 0;
		// Builds the icon name from the 1-based index, so idx 2 gives Icon_Crown03; any idx of 7
		// or more is capped at Icon_Crown08.
		m_txt.AppendFormat("Icon_Crown0{0}", idx+1);
		if(idx+1 > 7){
			m_txt.Remove (0, m_txt.Length);
			m_txt.AppendFormat("Icon_Crown0{0}", 8);
		}
		m_usIcon.spriteName = m_txt.ToString();
		NGUITools.SetActive(m_usIcon.gameObject, true);

		m_ulUnit.text = _vcInfo.m_CurrencyCode;
		m_ulName.text = _vcInfo.m_LocalizedDesc;
		float value = _vcInfo.m_Price;

		// The fractional part picks the format: 5 shows as "5" and 4.99 as "4.99".
		bool isInt = (Mathf.FloorToInt (value) - value) == 0f ? true : false;
		if(isInt) m_ulValue.text = value.ToString("N0");
		else m_ulValue.text = value.ToString("N2");

		float _subval = 0f;
		// For KR or KRW, one tenth is added and the text is rewritten without grouping, replacing
		// the N0 or N2 text above; for example, 1000 becomes "1100".
		if(_vcInfo.m_CurrencyCode == "KR" || _vcInfo.m_CurrencyCode == "KRW" ){
			_subval = value / 10f;
			value = value + _subval;
			m_ulValue.text = string.Format("{0:F0}", value);
		}

		// The bonus line appears only for a positive bonus; otherwise it stays hidden and empty
		// from Init.
		int bounsVal = ProtoData.VCProto.GetBounsValue(_vcInfo.m_PID);
		if(bounsVal > 0){
			m_txt.Length = 0;
			m_txt.AppendFormat("{0} {1} {2}", bounsVal, LocalizeArdor.GetUIString("STORE_CASH", "UI_ST"), LocalizeArdor.GetUIString("ADD_GIVE", "UI_ST"));
			m_ulBouns.text = m_txt.ToString();
			NGUITools.SetActive(m_usBouns.gameObject, true);
		}
		NGUITools.SetActive(this.gameObject, true);
	}
	public void SetCrownTicketItem(DailyPayInfo info){
		Init();
		m_DailyPay = info;
		m_Purchase = VCCrownTicketFunc;
		m_ubCrown.tweenTarget = m_goBg;
		NGUITools.SetActive(m_goBg, true);
		NGUITools.SetActive(m_uwCommuter.gameObject, true);
		m_uwCommuter.alpha = 1f;
		NGUITools.SetActive(m_usCommuterIcon.gameObject, true);
		NGUITools.SetActive(m_usCommuterCount.gameObject, true);

		// If the pass PID has no VCInfo, the unit and price stay empty, but the rest of the slot
		// is still drawn.
		VCInfo _info = VCMgr.Instance.GetInfo(info.PID);
		if(_info != null){
			//Value
			m_ulUnit.text = _info.m_CurrencyCode;

			float value = _info.m_Price;
			//소숫점이 없으면 숫자만 있게
			bool isInt = ((Mathf.FloorToInt (value) - value) == 0) ? true : false;
			if(isInt) m_ulValue.text = value.ToString("N0");
			else m_ulValue.text = value.ToString("N2");

			//KR일 경우 10프로 부가세.
			if(_info.m_CurrencyCode == "KR" || _info.m_CurrencyCode == "KRW" ){
				float _vat = value / 10f;
				value = value + _vat;
				m_ulValue.text = string.Format("{0:F0}", value);
			}
		}
		// Pack_Type 3 marks the first-purchase pass, which gets the first-purchase badge, its
		// label and CrownTicket01; every other type gets the monthly label and CrownTicket02.
		if(info.Pack_Type == 3){
			NGUITools.SetActive(m_usCommuterFirst.gameObject, true);
			m_ulCommuterCount.text = LocalizeArdor.GetUIString("UI_CROWN_TICKET_FIRST_PURCHASE","UI_ST");
		}
		else		m_ulCommuterCount.text = LocalizeArdor.GetUIString("UI_CROWN_TICKET_MONTH_ONE_PURCHASE","UI_ST");

		// A positive ReBuyTick replaces the count label with that tick's date as MM/dd, dims the
		// pass to alpha 0.3 and swaps the price for a result title. It runs after the Pack_Type
		// label, so it overrides that label.
		if(info.ReBuyTick > 0){	//다음날.
			m_ulCommuterCount.text = string.Format(LocalizeArdor.GetUIString("UI_PACKSTORE_LIMIT_TIME", "UI_ST"), string.Format("{0:MM/dd}", new DateTime(info.ReBuyTick)));
			m_uwCommuter.alpha = 0.3f;
			m_ulUnit.text = string.Empty;
			m_ulValue.text = LocalizeArdor.GetUIString("STORE_RESULT_TITLE","UI_ST");
			NGUITools.SetActive(m_goBgOff, true);
		}

		int _idx = (info.Pack_Type == 3) ? 1 : 2;
		m_txt.Length = 0;
		m_txt.AppendFormat("CrownTicket0{0}", _idx);
		m_usCommuterIcon.spriteName = m_txt.ToString();
		m_ulName.text = info.Pack_NM;

		NGUITools.SetActive(this.gameObject,true);
	}
	/// <summary>
	/// Resets every label and optional widget so a reused slot shows nothing left over from its
	/// previous mode.
	/// </summary>
	private void Init(){
		m_ulName.text = string.Empty;
		m_ulValue.text = string.Empty;
		m_ulUnit.text = string.Empty;
		NGUITools.SetActive(m_usIcon.gameObject, false);	
		NGUITools.SetActive(m_uwCommuter.gameObject, false);
		NGUITools.SetActive(m_usCommuterIcon.gameObject, false);
		NGUITools.SetActive(m_usCommuterFirst.gameObject, false);
		NGUITools.SetActive(m_usCommuterCount.gameObject, false);
		m_ulCommuterCount.text = string.Empty;
		NGUITools.SetActive(m_goBg, false);
		NGUITools.SetActive(m_goBgOff, false);
		NGUITools.SetActive(m_goBgNormal, false);
		m_ulBouns.text = string.Empty;
		NGUITools.SetActive(m_usBouns.gameObject, false);
	}
	public void SetClickFunc(){
		if (m_Purchase != null) {
			m_Purchase();
		}
	}
	/// <summary>
	/// Inits the plus.
	/// </summary>
	void InitPlus(){
	}
	private void VCCrownFunc(){
		// Without a VCInfo from SetCrownItem there is no PID to buy, so the click is ignored.
		if (m_InAppInfo == null) return;
		C2SModule.Parameter param = new C2SModule.Parameter ();
		param ["pid"] = m_InAppInfo.m_PID;
		C2SModule.Error _error;
		if (! C2SModule.Inapp.Purchase (param, out _error)) {
			HiveModuleDelegate.Log("vc " + _error);
		}
	}
	private void VCCPIFunc(){
		C2SModule.Parameter param = new C2SModule.Parameter ();
		param ["type"] = "offerwall";
		
		C2SModule.Parameter addtionalInfo = new C2SModule.Parameter ();
		// The extra info goes as a JSON string inside the outer parameter, holding the stored
		// server id and character "0".
		addtionalInfo ["server"] = PlayerPrefs.GetString ("server_id");
		addtionalInfo ["character"] = "0";
		param ["addtionalInfo"] = Json.Serialize (addtionalInfo);
		
		C2SModule.Error _error;
		if(! C2SModule.Promotion.Show(param, out _error))
			HiveModuleDelegate.Log("cpi " + _error);
	}
	/// <summary>
	/// 데일리패스 구매함수.
	/// </summary>
	private void VCCrownTicketFunc(){
		if(!string.IsNullOrEmpty(m_DailyPay.PID)){
			// Purchase is refused while ReBuyTick is later than server time; a zero or past tick
			// lets it proceed.
			if(m_DailyPay.ReBuyTick > ServerTime.Now.Ticks)	return;
			C2SModule.Parameter param = new C2SModule.Parameter ();
			param ["pid"] = m_DailyPay.PID;
			C2SModule.Error _error;
			if (! C2SModule.Inapp.Purchase (param, out _error)) {
				HiveModuleDelegate.Log("vc " + _error);
			}
		}
	}
}
