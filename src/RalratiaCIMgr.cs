/*
 * Plays the splash intro. It starts a full-screen movie, shows the background, fades the logo in
 * over one second, holds it, fades it out, then tells the login scene manager to continue.
 */
using System.Collections;
using UnityEngine;

public class RalratiaCIMgr : MonoBehaviour
{
    public UISprite Sprite_RalratiaCI;
    public UISprite Sprite_Bg;

    /// <summary>
    /// Both sprites start transparent so that nothing shows before the sequence begins.
    /// </summary>
    void Awake()
    {
        this.Sprite_RalratiaCI.alpha = 0;
        this.Sprite_Bg.alpha = 0;
    }

    void Start()
    {
        StartCoroutine("CIPlay");
    }

    IEnumerator CIPlay()
    {
        this.PlayMoive();
        yield return new WaitForEndOfFrame();
        this.Sprite_Bg.alpha = 1;
        // iTween calls FadeUpdate by name on each step, passing the current value between 0 and 1.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1f, "onupdate", "FadeUpdate"));
        // The two-second wait includes the one-second fade-in, which leaves about one second at
        // full alpha.
        yield return new WaitForSeconds(2);
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1f, "onupdate", "FadeUpdate", "oncomplete", "CompleteCI"));
    }
    void PlayMoive()
    {
        Handheld.PlayFullScreenMovie("gp_play_splash.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);                
    }
    
    public void FadeUpdate(float val)
    {
        this.Sprite_RalratiaCI.alpha = val;        
    }

    public void CompleteCI()
    {        
        // The manager is found by object name, so an object named LoginSceneMgr must exist in the
        // scene.
        GameObject g = GameObject.Find("LoginSceneMgr");
        g.GetComponent<LoginSceneMgr>().OnStateProc();        
    }
}
