/*
 * Maps IMGUI layout from a fixed 1080 by 720 design space onto the real screen, and converts
 * window rectangles back to design units. It also reports each key press once, draws labels with a
 * drop shadow, and tells whether the pointer is over UICamera-managed UI. Callers keep positions
 * in design units and pass them to NewRect or Window, which apply the current scale factors.
 */
using UnityEngine;

namespace NHGUITools
{
    public static class GUIUtils
    {
        public const string STYLE_TOOLBAR = "Toolbar";
        public const string STYLE_TBBUTTON = "toolbarbutton";

        public const float DesignWidth = 1080.0f;
        public const float DesignHeight = 720.0f;
        /// <summary>
        /// Client area in design units, not screen pixels.
        /// </summary>
        public static Rect rcClient = new Rect(0f, 0f, DesignWidth, DesignHeight);

        /// <summary>
        /// Latch for IsKey: holds the last key reported as pressed until any KeyUp event clears it.
        /// </summary>
        static KeyCode currentKey = KeyCode.None;
        public static float ScaleFactorW
        {
            // A 1920-pixel-wide screen gives 1920 / 1080 ≈ 1.778, so design x = 540 lands at pixel
            // 960.
            get { return Screen.width / DesignWidth; }
        }
        public static float ScaleFactorH
        {
            get { return Screen.height / DesignHeight; }
        }


        public static Rect Window(int id, Rect clientRect, GUI.WindowFunction func, string text)
        {
            Rect rc = GUI.Window(id, NewRect(clientRect.x, clientRect.y, clientRect.width, clientRect.height), func, text);
            // Divides the result back by the scale factors so a dragged window's position is
            // returned in design units. A caller can then store it and pass it in again next frame
            // without the position drifting.
            return new Rect(rc.x / ScaleFactorW, rc.y / ScaleFactorH, rc.width / ScaleFactorW, rc.height / ScaleFactorH);
        }

        public static Rect NewRect(float x, float y, float width, float height)
        {
            return new Rect(x * ScaleFactorW, y * ScaleFactorH, width * ScaleFactorW, height * ScaleFactorH);
        }

        public static bool IsKey(KeyCode keyCode)
        {
            // The check on isKey means only keyboard events ever count.
            if (Event.current == null || Event.current.isKey == false)
                return false;

            if (Event.current.type == EventType.KeyDown)
            {
                // Repeated KeyDown events for a held key return false while the latch holds, so a
                // press is reported once.
                if (currentKey != keyCode)
                {
                    if (keyCode == Event.current.keyCode)
                    {
                        currentKey = keyCode;
                        return true;
                    }
                }
            }
            else if (Event.current.type == EventType.KeyUp)
            {
                // Any key's release clears the latch, not only the latched key's.
                currentKey = KeyCode.None;
            }
            return false;
        }

        public static void ShadowLabel(Rect position, string text)
        {
            ShadowLabel(position, text, Color.white, TextAnchor.MiddleLeft);
        }
        public static void ShadowLabel(Rect position, string text, TextAnchor anchor)
        {
            ShadowLabel(position, text, Color.white, anchor);
        }
        public static void ShadowLabel(Rect position, string text, Color textColor)
        {
            ShadowLabel(position, text, textColor, TextAnchor.MiddleLeft);
        }
        public static void ShadowLabel(Rect position, string text, Color textColor, TextAnchor anchor)
        {
            // GUI.skin.label is shared by every label, so its alignment and color are saved here
            // and restored at the end.
            TextAnchor currentAnchor = GUI.skin.label.alignment;
            Color currentColor = GUI.skin.label.normal.textColor;
            GUI.skin.label.alignment = anchor;
            GUI.skin.label.normal.textColor = Color.black;
            // The black copy is drawn first, one pixel right and down, so the colored text drawn
            // next sits on top of it.
            GUI.Label(new Rect(position.x + 1, position.y + 1, position.width, position.height), text);
            GUI.skin.label.normal.textColor = textColor;
            GUI.Label(position, text);
            GUI.skin.label.alignment = currentAnchor;
            GUI.skin.label.normal.textColor = currentColor;
        }

        public static bool isOverUI
        {
            get
            {
                bool isUICameraController = (UICamera.controller != null && UICamera.controller.isOverUI);
                bool isHoveredObject = (UICamera.hoveredObject != null && (UICamera.hoveredObject != UICamera.fallThrough));
                // True if either UICamera's controller reports the pointer is over UI or a hovered
                // object other than the fall-through object exists.
                return isUICameraController || isHoveredObject;
            }
        }
    }

}
