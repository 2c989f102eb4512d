/*
 * Keeps a smoothed frame rate every frame. After the first second it adds up how long the game
 * spends above 50 fps, below 50 fps and below 40 fps. hTime, mTime and lTime read those totals and
 * clearTime zeroes them. showFPS and showFPSWithTime draw a white label across the top 2% of the
 * screen.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour {
    private float startTime;
    private float deltaTime;
    private float msec;
    private float fps;
    private float timeINMidFPS;
    private float timeInLowFPS;
    private float timeInHighFPS;

    /// <summary>
    /// Holds only the latest unbroken stretch above 50 fps, because calculateFPS zeroes it on any
    /// slower frame.
    /// </summary>
    public float hTime {
        get { return timeInHighFPS; }
    }

    public float mTime {
        get { return timeINMidFPS; }
    }

    public float lTime {
        get { return timeInLowFPS; }
    }

    void Start () {
        startTime = Time.time;
    }

    void Update () {
        calculateFPS();
    }

    public void clearTime () {
        timeINMidFPS = 0f;
        timeInLowFPS = 0f;
        timeInHighFPS = 0f;
    }

    void showFPS () {
        GUIStyle style = getStyle();
        Rect rect = getRect();
        string text = string.Format("    {0:0.} fps", fps);
        GUI.Label(rect, text, style);
    }

    void showFPSWithTime () {
        GUIStyle style = getStyle();
        Rect rect = getRect();
        string text = string.Format("   {0:0.} fps, MT={1:0.}, LT={2:0.}", fps, timeINMidFPS, timeInLowFPS);
        GUI.Label(rect, text, style);
    }

    Rect getRect () {
        int w = Screen.width;
        int h = Screen.height;
        // Integer math: a 1080-pixel screen gives 1080 * 2 / 100 = 21 pixels. getStyle uses the
        // same value as the font size.
        return new Rect(0f, 0f, w, h * 2 / 100);
    }

    GUIStyle getStyle () {
        GUIStyle style = new GUIStyle();
        style.alignment = TextAnchor.UpperLeft;
        int h = Screen.height;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(1f, 1f, 1f, 1f);
        return style;
    }

    void calculateFPS () {
        // Each frame moves the smoothed delta 10% of the way toward the real one. It starts at 0,
        // so at a steady 60 fps the first frame gives 0.00167 s and reads as 600 fps.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        msec = deltaTime * 1000f;
        fps = 1f / deltaTime;
        // Nothing is counted during the first second after Start, while the average is still
        // rising toward the real frame time.
        if (Time.time - startTime > 1f) {
            if (fps > 50f) {
                timeInHighFPS += deltaTime;
            }
            // A reading of exactly 50 fps falls in no bucket. Frames under 40 fps add to both the
            // mid and the low totals.
            if (fps < 50f) {
                timeINMidFPS += deltaTime;
                if (fps < 40f) {
                    timeInLowFPS += deltaTime;
                }
                timeInHighFPS = 0f;
            }
        }
    }
}
