/*
 * Shows the average frames per second on a label, recomputed every updateInterval seconds, and
 * colours it red below 10, yellow below 30 and green otherwise.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{

    public float updateInterval = 0.5F;

    public UILabel m_FPSLabel;

    private float accum = 0;

    private int frames = 0;

    private float timeleft;

    void Start()
    {
        timeleft = updateInterval;
    }

    void Update()
    {
        // A paused game (time scale 0) has no frame time to measure.
        if (Time.deltaTime <= 0f)
        {
            return;
        }
        timeleft -= Time.deltaTime;
        // Adds this frame's rate; deltaTime 0.02 at time scale 1 adds 50, and the sum is averaged
        // over the frames counted.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeleft <= 0.0)
        {
            float fps = accum / frames;
            string format = System.String.Format("{0:F2} FPS", fps);
            m_FPSLabel.text = format;
            if(fps < 10)
            {
                m_FPSLabel.material.color = Color.red;
            }
            else if(fps < 30)
            {
                m_FPSLabel.material.color = Color.yellow;
            }
            else
            {
                m_FPSLabel.material.color = Color.green;
            }
            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
    }
}
