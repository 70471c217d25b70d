/*
 * Shows a frame-rate readout in the attached GUIText. The value is averaged over updateInterval
 * seconds and coloured red below 10, yellow below 30 and green otherwise.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;

    private float accum; // FPS accumulated over the interval

    private int frames; // Frames drawn over the interval

    private float timeleft; // Left time for current interval

    private void Start()
    {
        // Without a GUIText there is nothing to draw, so the component disables itself.
        if (!this.guiText)
        {
            this.enabled = false;
            return;
        }

        this.timeleft = this.updateInterval;
    }

    private void Update()
    {
        this.timeleft -= Time.deltaTime;
        // Adds this frame's rate scaled by timeScale; for example, 0.02 s per frame at timeScale 1
        // adds 50.
        this.accum += Time.timeScale / Time.deltaTime;
        ++this.frames;

        // Interval ended - update GUI text and start new interval
        if (this.timeleft <= 0.0)
        {
            // This is the mean of the per-frame rates, not the frame count divided by elapsed
            // time.
            float fps = this.accum / this.frames;
            string format = string.Format("{0:F2} FPS", fps);
            this.guiText.text = format;

            if (fps < 10)
            {
                this.guiText.material.color = Color.red;
            }
            else if (fps < 30)
            {
                this.guiText.material.color = Color.yellow;
            }
            else
            {
                this.guiText.material.color = Color.green;
            }

            this.timeleft = this.updateInterval;
            this.accum = 0.0f;
            this.frames = 0;
        }
    }
}
