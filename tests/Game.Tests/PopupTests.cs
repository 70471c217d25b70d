/*
 * Drives the yes/no popup the way a game coroutine uses it, in a scene built by hand on the Engine
 * harness. The test sets up a GUI manager and a hidden popup, then starts a coroutine that waits
 * on ShowModal. It advances frames until the popup shows, clicks a button by message, and advances
 * again until the coroutine ends. It checks both the reply passed to the callback and the popup's
 * static lastReply.
 */
using System.Collections;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PopupTests
	{
		/// <summary>Waits on a modal popup as the game's coroutines do, then reads the popup's last reply.</summary>
		class ModalCaller : MonoBehaviour
		{
			public bool done;
			/// <summary>
			/// Both replies start as Invalid, so the assertions can tell a reply that never came
			/// from a real one.
			/// </summary>
			public PopupReply callbackReply = PopupReply.Invalid;
			public PopupReply lastReply = PopupReply.Invalid;

			public IEnumerator AskYesNo()
			{
				// The coroutine resumes only after the popup closes. lastReply is read right after
				// it resumes.
				yield return NHGUIPopup<NHPopup_YesNo>.ShowModal((PopupReply reply) => { callbackReply = reply; }, "description", "title");
				lastReply = NHGUIPopup<NHPopup_YesNo>.lastReply;
				done = true;
			}
		}

		/// <summary>
		/// Creates a named child under parent and returns the new component, so the popup's fields
		/// point into its own hierarchy.
		/// </summary>
		static T Child<T>(GameObject parent, string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go.AddComponent<T>();
		}

		[Theory]
		[InlineData(true, PopupReply.YES)]
		[InlineData(false, PopupReply.No)]
		public void YesNoPopupGivesItsButtonsReplyToTheWaitingCaller(bool pressYes, PopupReply expected)
		{
			Engine.Reset();

			GameObject manager = new GameObject("GUIManager");
			// Unity runs Awake only when the object becomes active, so keeping it inactive delays
			// the manager's Awake until windowRoot is assigned.
			manager.SetActive(false);
			NHGUIManager gui = manager.AddComponent<NHGUIManager>();
			gui.windowRoot = new GameObject("WindowRoot");
			manager.SetActive(true);

			// The popup as its prefab would be: fields set before it wakes, then woken once so it
			// registers with the manager, and left hidden.
			GameObject popupGo = new GameObject("Popup_YesNo");
			popupGo.SetActive(false);
			NHPopup_YesNo popup = popupGo.AddComponent<NHPopup_YesNo>();
			popup.uiBtnYes = Child<UIButton>(popupGo, "Yes");
			popup.uiBtnNo = Child<UIButton>(popupGo, "No");
			popup.uiLabTitle = Child<UILabel>(popupGo, "Title");
			popup.uiLabDescription = Child<UILabel>(popupGo, "Description");
			popupGo.SetActive(true);
			popupGo.SetActive(false);

			ModalCaller caller = new GameObject("Caller").AddComponent<ModalCaller>();
			caller.StartCoroutine(caller.AskYesNo());
			// A few frames let the coroutine start and let ShowModal activate the popup and fill
			// its labels.
			for (int i = 0; i < 5; ++i)
				Engine.Frame();

			Assert.True(popupGo.activeSelf);
			Assert.Equal("title", popup.uiLabTitle.text);
			Assert.False(caller.done);

			(pressYes ? popup.uiBtnYes : popup.uiBtnNo).gameObject.SendMessage("OnClick");
			// SendMessage("OnClick") stands in for a tap on the chosen button. The loop stops as
			// soon as the coroutine finishes, after five frames at most.
			for (int i = 0; i < 5 && !caller.done; ++i)
				Engine.Frame();

			Assert.True(caller.done);
			Assert.False(popupGo.activeSelf);
			Assert.Equal(expected, caller.callbackReply);
			Assert.Equal(expected, caller.lastReply);

			Engine.Reset();
		}
	}
}
