/*
 * Swaps the UI state machine's fade-back widget to the title sprite from a given atlas, waits a
 * set time, then fires an optional event and finishes. With Clear set, the swap is skipped; when
 * the time is up, the widget instead gets the bg_itemList2 sprite, tinted black. The timer starts
 * in OnEnter, but the widget is looked up in OnUpdate, so the sprite changes on the first frame
 * the widget exists.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Effects)]
	[Tooltip("타이틀 띄웁니다.")]
	public class NHTitle_CameraFadeOut : FsmStateAction
	{
		[Tooltip("타이틀의 아틀라스를 가져 옵니다.")]
		[RequiredField]
		public FsmGameObject Atlas;

		[Tooltip("페이트 이벤트 시간을 설정합니다.")]
		[RequiredField]
		[HasFloatSlider(0f, 10f)]
		public FsmFloat time;

		[Tooltip("페이트 이벤트 종료 후 이벤트를 설정합니다.")]
		public FsmEvent finishEvent;

		[Tooltip("체크 시 페이트 타임은 Time 이 아닌 FSM 타임을 사용합니다.")]
		public bool realTime;

		[Tooltip("Test")]
		public bool Clear;

		/// <summary>
		/// These fields are cached on the first update that finds the widget. The null check in
		/// OnUpdate keeps later frames from repeating the setup.
		/// </summary>
		private UIWidget fadeInWidget;
		private UIAtlas currentAtlas;
		private UISprite fadeInSprite;

		private float startTime;
		private float currentTime;

		private Color colorLerp;
		private Color currentColor;

		public override void Reset()
		{
			time = 1f;
			finishEvent = null;
		}

		public override void OnEnter()
		{
			startTime = FsmTime.RealtimeSinceStartup;
			currentTime = 0f;
			colorLerp = Color.clear;
		}

		public override void OnUpdate()
		{
			if(fadeInWidget == null)
			{
				fadeInWidget = UIStateMachine.StaticUIMachine.FadeBackWidget;
				if (fadeInWidget == null)
					return;

				fadeInSprite = fadeInWidget.GetComponent <UISprite>(); 

				currentAtlas = fadeInSprite.atlas;

				// The title sprite and atlas are applied only when Clear is off and low-memory
				// mode is off. Otherwise the widget keeps its current look.
				if(!Clear && cPersistData.Instance.IsLowMemory() == false)
				{
					fadeInSprite.spriteName = "bg_title02";

					currentColor = fadeInWidget.color;
					fadeInWidget.color = new Color (1f, 1f, 1f, 1f);

					UIAtlas atlas = Atlas.Value.GetComponent<UIAtlas>();
					fadeInSprite.atlas = atlas;
				}

			}
			// realTime measures from the real start time taken in OnEnter, so time scale has no
			// effect. The other branch sums scaled frame time: with time 1 and a time scale of
			// 0.5, it waits about two real seconds.
			if (realTime)
			{
				currentTime = (FsmTime.RealtimeSinceStartup - startTime);
			}
			else
			{ 
				currentTime += Time.deltaTime;
			}
			if (currentTime > time.Value)
			{
				if (finishEvent != null)
					Fsm.Event(finishEvent);

				if(Clear == true)
				{
					UIAtlas atlas = Atlas.Value.GetComponent<UIAtlas>();
					fadeInSprite.atlas = atlas;

					fadeInSprite.spriteName = "bg_itemList2";

					fadeInWidget.color = Color.black;
				}

				Finish();
			}
		}	
	}
}
