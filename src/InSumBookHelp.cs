/// <summary>
/// Sets up a help page whose category toggles each select a help topic and play that tab's
/// animation. SetHelpMenual wires every toggle to CategoryFunc, turns tab 0 on and runs
/// CategoryFunc once, so Status is chosen on open. Tab indices 0 to 3 map to Status, Skill, Buff
/// and Account.
/// </summary>
public class InSumBookHelp : UnityEngine.MonoBehaviour
{
	enum eHelpMenual
	{
		Status,
		Skill,
		Buff,
		Account,
	};

	eHelpMenual m_eHelp;

	public UIToggle[] CategoryTaps;
	public UnityEngine.Animation[] CategoryAnim;

	public void SetHelpMenual()
	{
		Init();
	}

	void Init()
	{
		for (byte i = 0; i < CategoryTaps.Length; i++)
		{
			CategoryTaps[i].startsActive = false;
			EventDelegate.Set(CategoryTaps[i].onChange, CategoryFunc);
		}

		CategoryTaps[0].value = true;
		CategoryFunc();
	}

	void CategoryFunc()
	{
		for (byte i = 0; i < CategoryTaps.Length; i++)
		{
			if (CategoryTaps[i].value == true)
			{
				byte btn = (byte)i;
				switch (btn)
				{
				case 0:
					m_eHelp = eHelpMenual.Status;
					break;
				case 1:
					m_eHelp = eHelpMenual.Skill;
					break;
				case 2:
					m_eHelp = eHelpMenual.Buff;
					break;
				case 3:
					m_eHelp = eHelpMenual.Account;
					break;
				}

				CategoryAnim[i].PlayQueued(CategoryAnim[i].clip.name, UnityEngine.QueueMode.PlayNow);
			}
		}
	}
}
