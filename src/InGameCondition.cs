/*
 * Shows the controlled actor's active buffs and debuffs as icons, each with a matching detail row.
 * SetBuffUpdate clears every slot through Init, then walks AllBuffList. It skips passive entries
 * and entries with no description, no icon or icon "0". It fills buff or debuff slots in order,
 * according to GetBuffCheck. Holding an icon opens DetailInfo with its scale and alpha tweens, and
 * releasing closes and rewinds it.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameCondition : MonoBehaviour {
	
	public UISprite[]			BuffIcon;
	public UISprite[]			DeBuffIcon;
	// 설명창 
	public GameObject			DetailInfo;
	public TweenScale			m_Scale;
	public TweenScale			m_Alpha;
	
	[System.Serializable]
	public  struct Detail
	{
		public GameObject		parent;
		public UISprite		icon;
		public UILabel		info;	
	}

	public Detail[]                BuffInfo;
	public Detail[]                DeBuffInfo;

	private int							m_nBuffCount			= 0;
	private int							m_nDeBuffCount			= 0;

	void	Start()
	{
		for (byte i = 0; i < BuffIcon.Length; i++)
		{
			UIEventListener.Get(BuffIcon[i].transform.parent.gameObject).onPress = (objects, isDown) =>
			{    
				// The slot comes from the last two characters of the pressed parent object's name:
				// a name ending in 03 gives index 2. The press is ignored while that slot's icon
				// is hidden.
				int Index = System.Convert.ToInt32(objects.name.Substring(objects.name.Length - 2, 2)) - 1;
				if(BuffIcon[Index].gameObject.activeSelf == false)
					return;
				
				OnPressFunc(isDown);
			};
		}

		for (byte i = 0; i < DeBuffIcon.Length; i++)
		{
			UIEventListener.Get(DeBuffIcon[i].transform.parent.gameObject).onPress = (objects, isDown) => 
			{    
				int Index = System.Convert.ToInt32(objects.name.Substring(objects.name.Length - 2, 2)) - 1;

				OnPressFunc(isDown);
			};
		}

		Init();
	}

	void Init()
	{
		for (byte i = 0; i < BuffIcon.Length; i++)
		{
			NGUITools.SetActive(BuffIcon[i].gameObject, false);
		}

		for (byte i = 0; i < DeBuffIcon.Length; i++)
		{
			NGUITools.SetActive(DeBuffIcon[i].gameObject, false);
		}

		// Detail rows are cleared and hidden so slots left from a longer list show no stale text.
		for (byte i = 0; i < BuffInfo.Length; i++)
		{
			BuffInfo[i].icon.spriteName = string.Empty;
			BuffInfo[i].info.text		= string.Empty;
			NGUITools.SetActive(BuffInfo[i].parent, false);
		}
		for (byte i = 0; i < DeBuffInfo.Length; i++)
		{
			DeBuffInfo[i].icon.spriteName = string.Empty;
			DeBuffInfo[i].info.text		  = string.Empty;
			NGUITools.SetActive(DeBuffInfo[i].parent, false);
		}
	}
	
	public void OnPressFunc(bool isDown)
	{
		// The panel never opens on the clear, result or failure screens.
		if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.IG_Clear ||
		    UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.IG_PVEResult ||
		    UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.IG_Failed)
			return;



		if(isDown)
		{
			// These counts are the ones saved by the last SetBuffUpdate, so the panel only opens
			// when at least one icon is showing.
			if (m_nBuffCount <= 0 && m_nDeBuffCount <= 0)
				return;

			NGUITools.SetActive(DetailInfo, true);
			m_Scale.PlayForward();
			m_Alpha.PlayForward();
		}
		else
		{

			NGUITools.SetActive(DetailInfo, false);
			m_Scale.ResetToBeginning();
			m_Alpha.ResetToBeginning();

		}
	}
	public void SetBuffUpdate()
	{
		//内容先复位
		Init();

		//信息获得
		int BuffCount = 0;
		int DeBuffCount = 0;

		LinkedList<Buff>.Enumerator iteratorID;
		iteratorID = Actor.ControlActor.AllBuffList.GetEnumerator();

		while (iteratorID.MoveNext())
		{            
			Buff Bdata = iteratorID.Current;
			if(Bdata.IsPassiveBuf)
				continue;

			string _BuffInfo = ProtoData.SummonsBFSkillProto.GetBuffDesc(Bdata.BuffType, Bdata.BufOptID);
			string _BuffIconName = ProtoData.SummonsBFSkillProto.GetBuffIcon(Bdata.BuffType, Bdata.BufOptID);
			bool _BuffCheck = ProtoData.SummonsBFSkillProto.GetBuffCheck(Bdata.BuffType, Bdata.BufOptID);

			if(string.IsNullOrEmpty(_BuffInfo) || string.IsNullOrEmpty(_BuffIconName))
				continue;
			if (_BuffIconName == "0" )
				continue;

			if (_BuffCheck == true)
			{	            
				// At most ten of each kind are shown, so the buff and debuff arrays each need ten
				// entries; any further buffs are dropped.
				if(BuffCount >= 10)
					continue;

				NGUITools.SetActive(BuffIcon[BuffCount].gameObject, true);
				BuffIcon[BuffCount].spriteName			= _BuffIconName;

				NGUITools.SetActive(BuffInfo[BuffCount].parent, true);
				BuffInfo[BuffCount].icon.spriteName		= _BuffIconName;
				BuffInfo[BuffCount].info.text			= _BuffInfo;

				++BuffCount;
			}
			else
			{
				if(DeBuffCount >= 10)
					continue;

				NGUITools.SetActive(DeBuffIcon[DeBuffCount].gameObject, true);
				DeBuffIcon[DeBuffCount].spriteName		= _BuffIconName;

				NGUITools.SetActive(DeBuffInfo[DeBuffCount].parent, true);
				DeBuffInfo[DeBuffCount].icon.spriteName = _BuffIconName;
				DeBuffInfo[DeBuffCount].info.text		= _BuffInfo;

				
				++DeBuffCount;
			}
		}

		m_nBuffCount	= BuffCount;
		m_nDeBuffCount	= DeBuffCount;
	}
}
