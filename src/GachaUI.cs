/*
 * Runs the summon screen: a buy button starts a shaking drop animation and sends a summon request,
 * the server's answer fills the result panel, and that panel appears only after the animation
 * ends. Start registers GetGacha as the server callback, so it must run before any purchase.
 * bDirection marks the running animation and bGetGacha a pending result. Update tests bDirection
 * first, so a result that arrives mid-animation waits until OnEndGachaDirection clears it.
 */
using ZenriMex;
using UnityEngine;
using System.Text;
using ProtoData;

public class GachaUI : MonoBehaviour
{	
	public GameObject gachaUI;
	public GachaInfo gacha;
	
	public UIButton ticketBtn;
	public GameObject fall;
    public UITexture fadeIn;
	public TweenAlpha fadeInTween;
	public TweenScale oakTween;

	public CommonPopup popup;

	bool bDirection;
	bool bGetGacha;

	private Vector3 fallPos = new Vector3(0f, 25f, 0f);
	private float shakeIntensity = 0.02f;
	private StringBuilder strBuilder = new StringBuilder();

	private int rankWidth = 60;
	private int rankHeigit = 60;
	
	// Use this for initialization
	void Start()
	{
		ArdorServer.gachaCallback = GetGacha;
		ticketBtn.isEnabled = false;
	}

	// Update is called once per frame
	void Update()
	{
		if(bDirection)
		{
			// Each frame while the animation runs, the drop object jitters up to 0.02 units around
			// this component's own position, with z unchanged.
			Vector2 shakePos = Random.insideUnitCircle * shakeIntensity;
			fall.transform.position = new Vector3(transform.position.x + shakePos.x, transform.position.y + shakePos.y, transform.position.z);
		}
		else if(bGetGacha)
		{
			bGetGacha = false;
			this.gachaUI.SetActive(false);
			fadeIn.gameObject.SetActive(false);
			fadeInTween.ResetToBeginning();
			
			this.gacha.gameObject.SetActive(true);
		}
	}

	public void SetVisible(bool bVisible)
	{
		if(bVisible)
			this.gachaUI.SetActive(bVisible);
		else
			this.gachaUI.SetActive(bVisible);
	}

	public void OnClickGachaGetOK()
	{	
		this.gacha.gameObject.SetActive(false);
		this.gachaUI.SetActive(true);
	}

	public void OnEndGachaDirection()
	{
		fall.SetActive(false);
		fall.transform.position = fallPos;
		oakTween.ResetToBeginning();
		bDirection = false;
	}

	public void OnClickBuyLowGacha()
	{
		fadeIn.gameObject.SetActive(true);
		bDirection = true;
		fall.SetActive(true);
		oakTween.enabled = true;
		ArdorServerCaller.Instance.C2S_GachaSummons(GachaType.FriendPoint,MyQuestMgr.Instance.NowTutorialPlaying);
	}

	public void OnClickBuyHighGacha()
	{
		User user = ZenriMexMgr.MyUser;
		// The cash summon needs at least 30 cash and a free inventory slot; otherwise only a
		// message popup opens, and no animation or request starts.
		if(user.Cash < 30 || user.SummonInven.IsFull)
		{
			TownMgr.popup.SingleForm("인벤 공간이나 캐쉬가 부족합니다.", "확인");
			return;
		}

		fadeIn.gameObject.SetActive(true);
		bDirection = true;
		fall.SetActive(true);
		oakTween.enabled = true;
		ArdorServerCaller.Instance.C2S_GachaSummons(GachaType.Cash,MyQuestMgr.Instance.NowTutorialPlaying);
	}

	public void GetGacha(int id)
	{
		bGetGacha = true;

		SummonsProtoInfo info = SummonsProto.GetSummonsInfo(id);
		strBuilder.Length = 0;
		strBuilder.Append(SummonsProto.GetTypeString(id));
		strBuilder.Append(" ");
		strBuilder.Append(info.Name);
		gacha.nameLabel.text = strBuilder.ToString();
		// Rank sets the width of the rank sprite: rank 3 gives 180 by 60.
		gacha.rank.SetDimensions(rankWidth * info.Rank, rankHeigit);
		// Illustration atlases hold 36 summons each, 1-based and capped at four. ID 1 gives 1 and
		// ID 37 gives 2; ID 145 gives 5, which is clamped to 4 and read as array index 3.
		int fileIdx = (info.ID - 1) / 36 + 1;
		if(fileIdx > 4)
			fileIdx = 4;

		gacha.illust.atlas = TownMgr.Instance.summonIllurAtlas[fileIdx - 1];
	}
}
