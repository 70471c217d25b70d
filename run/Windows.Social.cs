// What the friend, mail and chat windows' code finds in their own prefabs: their tabs (a toggle each, with the tab's
// body under UIToggledObjects, as the windows' toggles show their pages), the bodies' own components, the chat lists'
// tables inside their scroll views, and the chat's emoticon buttons (named by the prefix the emoticon panel reads).
using System;
using UnityEngine;

public static partial class Windows
{
	static void Social(GameObject go, Type component)
	{
		if (component == typeof(NHWindow_Friend))
		{
			NHWindow_Friend w = go.GetComponent<NHWindow_Friend>();
			w.uitoggle = Tabs(go, new[] { "TabList", "TabInvite", "TabRequest", "TabAdd" },
				new[] { typeof(NHWindow_Friend_List), typeof(NHWindow_Friend_Invite), typeof(NHWindow_Friend_Request), typeof(NHWindow_Friend_Add) });
			// 초대 탭: 초대 보상 (TableInviteRWD, No 1 부터) 의 단계마다 보상 줄 하나.
			int steps = 0;
			while (TableData<TableInviteRWD, DataInviteRWD>.Instance.Find(steps + 1) != null)
				steps++;
			Grow(go.GetComponentsInChildren<NHWindow_Friend_Invite>(true)[0], "rewardSets", steps);
		}
		else if (component == typeof(NHWindow_Post))
		{
			NHWindow_Post w = go.GetComponent<NHWindow_Post>();
			UIToggle[] toggles = Tabs(go, new[] { "TabGift", "TabFriendPoint" }, new Type[] { null, null });
			w.uiTabs = new NHWindow_Post.TabInfo[toggles.Length];
			for (int i = 0; i < toggles.Length; i++)
			{
				w.uiTabs[i].uiToggle = toggles[i];
				w.uiTabs[i].uiTargetList = toggles[i].GetComponent<UIToggledObjects>().activate[0];
				w.uiTabs[i].uiGrid = SceneObjects.Make<UIGrid>("Grid", w.uiTabs[i].uiTargetList.transform);
			}
		}
		else if (component == typeof(NHPopup_Chat))
		{
			NHPopup_Chat w = go.GetComponent<NHPopup_Chat>();
			foreach (UIToggle made in w.uitoggle)
				UnityEngine.Object.DestroyImmediate(made.gameObject);
			w.uitoggle = Tabs(go, new[] { "TabChannel", "TabTown", "TabWhisper" },
				new[] { typeof(NHPopup_ChatChannel), typeof(NHPopup_ChatTown), typeof(NHPopup_ChatWhisper) });
			w.uiGoTabBodys = Array.ConvertAll(w.uitoggle, t => t.GetComponent<UIToggledObjects>().activate[0]);
			foreach (GameObject body in w.uiGoTabBodys)
			{
				// 목록의 표는 스크롤 뷰 안에 있다 (NHGUIItem_ChatIcon 이 표 위의 스크롤 뷰를 찾는다).
				Transform scroll = body.transform.Find("uiScvIdentified");
				body.transform.Find("uiTableIdentified").parent = scroll;
			}
			w.uiChatEmoticon.buttonPrefixName = "Emoticon";
			for (int i = 1; i <= 3; i++)
				SceneObjects.Make<UIButton>("Emoticon" + i, w.uiChatEmoticon.uiEmoticonGrid.transform);
		}
		else if (component == typeof(NHGUIItem_ChatPick))
		{
			// 이름을 고른 메뉴의 모습 (이름, 두 버튼, 바탕) 은 targetObject 안: 코드는 그것을 켜고 끈다.
			NHGUIItem_ChatPick pick = go.GetComponent<NHGUIItem_ChatPick>();
			foreach (Component part in new Component[] { pick.uiLabUserName, pick.uiButtonUserInfo, pick.uiButtonFriendAdd, pick.backGround.transform })
				part.transform.parent = pick.targetObject.transform;
		}
	}

	// A toggle for each tab (one group), and its body (off until its toggle turns on) with the tab's component, if any.
	static UIToggle[] Tabs(GameObject go, string[] names, Type[] bodies)
	{
		UIToggle[] toggles = new UIToggle[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			toggles[i] = SceneObjects.Make<UIToggle>(names[i], go.transform);
			toggles[i].group = go.GetInstanceID();	// 탭들은 한 무리: 하나를 켜면 다른 것이 꺼진다
			GameObject body = SceneObjects.Make(names[i].Substring(3), go.transform, false);
			if (bodies[i] != null)
				SceneObjects.Add(body, bodies[i], true);
			toggles[i].gameObject.AddComponent<UIToggledObjects>().activate.Add(body);
		}
		return toggles;
	}
}
