/*
 * On press-down, passes this object's UISprite to the RewardGamer component on the scene object
 * named "RewardGamer".
 */
using UnityEngine;

public class CloseBox : MonoBehaviour
{
    void OnPress(bool isDown)
    {
        if (isDown)
        {
            UISprite sprite = GetComponent<UISprite>();
            RewardGamer gamer = GameObject.Find("RewardGamer").GetComponent<RewardGamer>();

            if (gamer.SetOpenBoxSprite(sprite))
            {
            }
        }
    }
}
