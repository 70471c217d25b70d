/*
 * Plays the "Take 001" clip on a model and a camera object, and hides the model, through separate
 * parameterless methods.
 */
using UnityEngine;

public class WatchPlay : MonoBehaviour {

    public GameObject WatchModel;
    public GameObject WatchCamera;
	
    void _PlayAni()
    {
        WatchModel.animation.Play("Take 001");
    }

    void _PlayCameraAni()
    {
        WatchCamera.animation.Play("Take 001");
    }

    void _Destory()
    {
        WatchModel.SetActive(false);
    }

    public void CallByStoreResultView()
    {
    }
}
