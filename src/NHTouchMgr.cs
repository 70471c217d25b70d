/*
 * Offers one set of touch queries for mobile and desktop. On platforms NHCommonUtils reports as
 * mobile, it reads Unity touches; elsewhere, mouse button n stands in for touch index n. Positions
 * are screen pixels with a bottom-left origin, and GetScreenPosition flips y to a top-left origin.
 * On desktop, the phase checks map to GetMouseButtonDown, GetMouseButton and GetMouseButtonUp, so
 * several touch phases share one mouse answer.
 */
using UnityEngine;

public static class NHTouchMgr
{
    public static int GetTouchCount()
    {
        if (NHCommonUtils.IsMobilePlatform())
        {
            return Input.touchCount;
        }
        else
        {
            int count = 0;
            // Counts pressed mouse buttons 0 to 4; holding left and right gives 2.
            for (int nloop = 0; nloop < MAX_TOUCH_COUNT; nloop++)
            {
                if (Input.GetMouseButton(nloop))
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Upper bound on the indices the phase checks accept, and the number of mouse buttons counted.
    /// </summary>
    public const int MAX_TOUCH_COUNT = 5;

    public static bool GetTouch(out Vector3 touchPos, int index = 0)
    {
        touchPos = Vector3.zero;
        if (NHCommonUtils.IsMobilePlatform())
        {
            // An out-of-range index returns false with touchPos left at zero.
            if (index < 0 || index >= Input.touchCount) return false;
            Touch touch = Input.GetTouch(index);

            touchPos = touch.position;

            return true;
        }
        else
        {
            if (Input.GetMouseButton(index))
            {
                // Every mouse index reports the same cursor position.
                touchPos = Input.mousePosition;
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Buffer reused by the mobile branch; Vector3 is a struct, so each caller receives a copy.
    /// </summary>
    static Vector3 s_touchPos = Vector3.zero;
    public static Vector3 GetPosition(int index = 0)
    {
        if (NHCommonUtils.IsMobilePlatform())
        {
            // Unlike GetTouch, this branch does no index check before Input.GetTouch.
            Touch touch = Input.GetTouch(index);

            s_touchPos.x = touch.position.x;
            s_touchPos.y = touch.position.y;
            s_touchPos.z = 0.0f;

            return s_touchPos;
        }
        else
        {
            return Input.mousePosition;
        }
    }

    public static Vector2 GetScreenPosition(int index = 0)
    {
        Vector2 pos = GetPosition(index);
        
        // With Screen.height 1080 and y 100, the result y is 980.
        pos.y = Screen.height - pos.y;

        return pos;
    }

    public static Vector2 GetTouchDeltaPosition(int index = 0)
    {
        // Indices not below Input.touchCount return zero before the platform branch is reached.
        if (index < 0 || index >= Input.touchCount) return Vector2.zero;

        if (NHCommonUtils.IsMobilePlatform())
        {
            return Input.GetTouch(index).deltaPosition;
        }
        else
        {
            if (Input.GetMouseButton(index))
            {
                return Input.mousePosition;
            }
            else
            {
                return Vector2.zero;
            }
        }
    }

    public static bool IsBegan(int index = 0)
    {
        if (index < 0 || index >= MAX_TOUCH_COUNT) return false;
        
        if (NHCommonUtils.IsMobilePlatform())
        {
            // Fewer active touches than index + 1 means there is no such touch.
            if (Input.touchCount < index + 1) return false;
            return Input.GetTouch(index).phase == TouchPhase.Began;
        }
        else
        {
            return Input.GetMouseButtonDown(index);
        }
    }

    public static bool IsMoved(int index = 0)
    {
        if (index < 0 || index >= MAX_TOUCH_COUNT) return false;

        if (NHCommonUtils.IsMobilePlatform())
        {
            if (Input.touchCount < index + 1) return false;
            return Input.GetTouch(index).phase == TouchPhase.Moved;
        }
        else
        {
            return Input.GetMouseButton(index);
        }
    }

    public static bool IsEnded(int index = 0)
    {
        if (index < 0 || index >= MAX_TOUCH_COUNT) return false;

        if (NHCommonUtils.IsMobilePlatform())
        {
            if (Input.touchCount < index + 1) return false;
            // Canceled counts as ended too, so IsEnded is true for either phase.
            return Input.GetTouch(index).phase == TouchPhase.Ended || Input.GetTouch(index).phase == TouchPhase.Canceled;
        }
        else
        {
            return Input.GetMouseButtonUp(index);
        }
    }

    public static bool IsCanceled(int index = 0)
    {
        if (index < 0 || index >= MAX_TOUCH_COUNT) return false;
        
        if (NHCommonUtils.IsMobilePlatform())
        {
            if (Input.touchCount < index + 1) return false;
            return Input.GetTouch(index).phase == TouchPhase.Canceled;
        }
        else
        {
            // On desktop, IsCanceled and IsStationary both answer with GetMouseButtonUp, the same
            // as IsEnded.
            return Input.GetMouseButtonUp(index);
        }
    }

    public static bool IsStationary(int index = 0)
    {
        if (index < 0 || index >= MAX_TOUCH_COUNT) return false;
        
        if (NHCommonUtils.IsMobilePlatform())
        {
            if (Input.touchCount < index + 1) return false;
            return Input.GetTouch(index).phase == TouchPhase.Stationary;
        }
        else
        {
            return Input.GetMouseButtonUp(index);
        }
    }
}
