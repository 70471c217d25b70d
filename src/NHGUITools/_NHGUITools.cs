/*
 * Pairs GUI and GUILayout begin and end calls as disposable objects. Each type makes its begin
 * call or state change in the constructor and its end call or restore in Dispose, so a using block
 * keeps the pair balanced even if the block exits early. State that must outlive one OnGUI pass,
 * such as a scroll position, is held in static storage keyed by a tag the caller chooses.
 */
using System.Collections.Generic;

using UnityEngine;

namespace NHGUITools
{
	public class GUILayout_ScrollView : System.IDisposable
	{
		/// <summary>
		/// Positions last for the whole run and are shared by every scroll view that uses the same
		/// tag.
		/// </summary>
		private static Dictionary<string, Vector2> scrollPosDict = new Dictionary<string, Vector2>();
		private static void InitScrollPos( string tag ) { if ( !scrollPosDict.ContainsKey( tag ) ) scrollPosDict[ tag ] = Vector2.zero; }
		public static Vector2 GetScrollPos( string tag ) { if ( !scrollPosDict.ContainsKey( tag ) ) return Vector2.zero; return scrollPosDict[ tag ]; }

		/// <summary>
		/// Each constructor feeds the stored position into BeginScrollView and writes back the one
		/// it returns, which is how user scrolling carries over to the next pass.
		/// </summary>
		public GUILayout_ScrollView( string tag, GUIStyle style  ) { InitScrollPos( tag ); scrollPosDict[ tag ] = GUILayout.BeginScrollView( scrollPosDict[ tag ], style ); }
		public GUILayout_ScrollView( string tag, params GUILayoutOption[] options ) { InitScrollPos( tag ); scrollPosDict[ tag ] = GUILayout.BeginScrollView( scrollPosDict[ tag ], options ); }
		public GUILayout_ScrollView( string tag, GUIStyle style, params GUILayoutOption[] options ) { InitScrollPos( tag ); scrollPosDict[ tag ] = GUILayout.BeginScrollView( scrollPosDict[ tag ], style, options ); }
		public GUILayout_ScrollView( string tag, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options ) { InitScrollPos( tag ); scrollPosDict[ tag ] = GUILayout.BeginScrollView( scrollPosDict[ tag ], alwaysShowHorizontal, alwaysShowVertical, options ); }
		public GUILayout_ScrollView( string tag, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options ) { InitScrollPos( tag ); scrollPosDict[ tag ] = GUILayout.BeginScrollView( scrollPosDict[ tag ], horizontalScrollbar, verticalScrollbar, options ); }
		public GUILayout_ScrollView( string tag, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options ) { InitScrollPos( tag ); scrollPosDict[ tag ] = GUILayout.BeginScrollView( scrollPosDict[ tag ], alwaysShowHorizontal, alwaysShowVertical, horizontalScrollbar, verticalScrollbar, options ); }
		public GUILayout_ScrollView( string tag, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background, params GUILayoutOption[] options ) { InitScrollPos( tag ); scrollPosDict[ tag ] = GUILayout.BeginScrollView( scrollPosDict[ tag ], alwaysShowHorizontal, alwaysShowVertical, horizontalScrollbar, verticalScrollbar, background, options ); }
		/// <summary>
		/// Must be disposed in the same pass it was built in, because EndScrollView closes the
		/// innermost open scroll view.
		/// </summary>
		public virtual void Dispose() { GUILayout.EndScrollView(); }
	}

	public class GUILayout_Toolbar : System.IDisposable
	{
		/// <summary>
		/// Construction and disposal pair like BeginHorizontal and EndHorizontal; the static Button
		/// methods can be called inside the block.
		/// </summary>
		public GUILayout_Toolbar() { GUILayout.BeginHorizontal( "Toolbar" ); }
		public virtual void Dispose() { GUILayout.EndHorizontal(); }

		public static bool Button( GUIContent content, params GUILayoutOption[] options ) { return GUILayout.Button( content, "toolbarbutton", options ); }
		public static bool Button( string text, params GUILayoutOption[] options ) { return GUILayout.Button( text, "toolbarbutton", options ); }
		public static bool Button( Texture image, params GUILayoutOption[] options ) { return GUILayout.Button( image, "toolbarbutton", options ); }
		/// <summary>
		/// Overloads that take a style use it in place of toolbarbutton.
		/// </summary>
		public static bool Button( GUIContent content, GUIStyle style, params GUILayoutOption[] options ) { return GUILayout.Button( content, style, options ); }
		public static bool Button( string text, GUIStyle style, params GUILayoutOption[] options ) { return GUILayout.Button( text, style, options ); }
		public static bool Button( Texture image, GUIStyle style, params GUILayoutOption[] options ) { return GUILayout.Button( image, style, options ); }
	}

	public class GUI_Changed : System.IDisposable
	{
		System.Action onChanged;

		/// <summary>
		/// Resetting GUI.changed here makes the flag reflect only edits made inside the block.
		/// </summary>
		public GUI_Changed( System.Action onChanged ) { GUI.changed = false; this.onChanged = onChanged; }
		public static bool changed { get { return GUI.changed; } }
		/// <summary>
		/// The callback runs on every dispose whatever GUI.changed says; it can read the static
		/// changed property to decide what to do.
		/// </summary>
		public virtual void Dispose() { if ( onChanged != null ) onChanged(); }
	}

	public class GUI_DisabledGroup : System.IDisposable
	{
		bool previousEnabled;

		/// <summary>
		/// Example: inside an outer group with disabled true, a nested group with disabled false
		/// turns GUI.enabled back on for its own scope.
		/// </summary>
		public GUI_DisabledGroup( bool disabled ) { previousEnabled = GUI.enabled; GUI.enabled = !disabled; }
		/// <summary>
		/// Dispose restores the enabled state that was in effect when the group began, so a
		/// disabled outer state is kept after a nested group.
		/// </summary>
		public virtual void Dispose() { GUI.enabled = previousEnabled; }
	}
}
