/*
 * Keeps the player's portrait, level, HP text and bars in step with the controlled character every
 * frame. Init binds the player and user once both exist, and Update retries it while no player is
 * bound. The experience bar is computed once after each Init.
 */
using System.Collections.Generic;
using System.Text;
using ZenriMex;
using ProtoData;
using UnityEngine;

public class InGameUserInfo : MonoBehaviour
{
	public UISprite UserSprite;

	public UILabel LevelText;

	public UILabel HpText;

	public UISlider HpSlider;

	public UISlider ExpSlider;

	private bool m_bExpSet;

	private CharacterControl m_Player;

	private User m_User;

	private StringBuilder m_txt = new StringBuilder();

	public InGameUserInfo()
	{
	}

	private void Init()
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}
		if (GameMgr.Instance.player && ZenriMexMgr.MyUser != null)
		{
			this.m_Player = GameMgr.Instance.player;
			this.m_User = ZenriMexMgr.MyUser;
			// Tutorial games force the first face and show level 99, whatever the real level is.
			int num = this.m_User.Level;
			this.UserSprite.atlas = SingletonDontD<UIDataMgr>.Instance.GetNPCFaceAtlas();
			switch (this.m_User.MainCharacter.KindID)
			{
			case eCharacterKind.Fighter:
				this.UserSprite.spriteName = "face_00";
				break;
			case eCharacterKind.Wizard:
				this.UserSprite.spriteName = "face_01";
				break;
			case eCharacterKind.Archer:
				this.UserSprite.spriteName = "face_02";
				break;
			}
			if (ZenriMexMgr.gameOpenType == eGameOpenType.TutorialGame)
			{
				this.UserSprite.spriteName = "face_00";
				num = 99;
			}
			this.LevelText.text = num.ToString();
			this.HpText.text = string.Empty;
		}
		this.m_bExpSet = false;
	}

	private void ExpSetFunc()
	{
		if (this.m_bExpSet)
		{
			return;
		}
		this.m_User = ZenriMexMgr.MyUser;
		if (this.m_User == null)
		{
			return;
		}
		float levelExp = UserLevelProto.GetLevelExp(this.m_User.Level);
		float levelExp2 = UserLevelProto.GetLevelExp(this.m_User.Level + 1);
		// Fraction of the way through the current level; for example, thresholds of 100 and 200
		// with 150 experience give 0.5.
		float num = ((float)this.m_User.Exp - levelExp) / (levelExp2 - levelExp);
		this.ExpSlider.value = num;
		this.m_bExpSet = true;
	}

	private void UpdateInfo()
	{
		if (this.m_Player == null)
		{
			this.Init();
		}
		if (this.m_Player != null && this.m_User != null)
		{
			this.m_txt.Remove(0, this.m_txt.Length);
			this.m_txt.AppendFormat("{0} / {1}", this.m_Player.m_NowHP, this.m_Player.HP);
			this.HpText.text = this.m_txt.ToString();
			// The bar divides m_NowHP by m_HP, while the text shows the HP property.
			this.HpSlider.value = (float)this.m_Player.m_NowHP / (float)this.m_Player.m_HP;
		}
		this.ExpSetFunc();
	}

	private void Start()
	{
		this.Init();
	}

	private void Update()
	{
		this.UpdateInfo();
	}
}
