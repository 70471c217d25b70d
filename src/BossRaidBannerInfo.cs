/*
 * Tracks press and drag state for a boss raid banner the same way as the act buttons: while the
 * banner is pressed, Update sets bScroll if the scroll view is moving, and release clears both
 * flags. No action follows the release. SetBannderInfo only stores the banner index.
 */
using UnityEngine;

public class BossRaidBannerInfo : UIButton
{
    public BossStageUI bossUI;

    private int idx;
    private UILabel label;
    private UISprite sprite;
    UIScrollView scrollView;

    bool bDown;
    bool bScroll;
    private void Start()
    {
        scrollView = GetComponent<UIDragScrollView>().scrollView;
        sprite = gameObject.GetComponentInChildren<UISprite>();
    }
    void Enable()
    {
        if (scrollView == null)
        {
            scrollView = GetComponent<UIDragScrollView>().scrollView;
        }
    }
    void Update()
    {
        if (bDown && scrollView.currentMomentum != Vector3.zero)
            bScroll = true;
    }
    void OnPress(bool isDown)
    {
        if (isDown)
        {
            bDown = true;
            return;
        }
        if (isDown == false)
        {
            bDown = false;
            if (bScroll)
            {
                bScroll = false;
                return;
            }
        }
    }
    public void SetBannderInfo(int idx)
    {
        this.idx = idx;
    }
}
