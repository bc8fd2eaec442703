using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;
    public tk2dTextMesh textMesh;

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval

    // Use this for initialization
    void Start()
    {
       
    timeleft = updateInterval;
        
    }

    // Update is called once per frame
    void Update()
    {
        // Paused frames (time scale 0) take no time and are not counted.
        if (Time.deltaTime <= 0)
            return;
        // The interval counts scaled time, so it lasts longer in real time when the game is
        // slowed.
        timeleft -= Time.deltaTime;
        // deltaTime is scaled by timeScale, so timeScale / deltaTime is the real frames per second
        // for that frame.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            textMesh.text = System.String.Format("{0:F2} FPS", fps);

            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }

    }
}
