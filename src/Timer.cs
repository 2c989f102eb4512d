/*
 * Counts time up or, with reverce, down, and writes it to a label as mm:ss or h:mm:ss. startTimer
 * and pauseTimer resume and pause without losing the accumulated time, while stopTimer clears it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class Timer : MonoBehaviour
{
    public Text label;
    public bool reverce;
    public bool withHours;
    public bool animatedUpdate;

    float startTime;
    bool started;
    float time;


    //--------------------------------
    // Public
    //--------------------------------

    public void startTimer()
    {
        started = true;
        // Backdates the start so counting resumes from the stored time: with time 12 and Time.time
        // 100, startTime is 88.
        startTime = Time.time - time;
    }

    public void resetTimer()
    {
        startTime = Time.time;
    }

    public void pauseTimer()
    {
        started = false;
    }

    public float getTime()
    {
        return time;
    }

    public void stopTimer()
    {
        started = false;
        time = 0;
        resetTimer();
    }

    public void setTime(float _time)
    {
        time = _time;
        updateLabel();
    }

    //--------------------------------
    // ---
    //--------------------------------

    void updateLabel()
    {
        if(withHours)
        {
            label.text = formatTimeWithH(System.TimeSpan.FromSeconds(time));
        }
        else
        {
            label.text = formatTime(time);
        }
        
    }

    void Update()
    {
        if (started)
        {
            if (reverce)
            {
                // Counting down uses frame deltas and ignores startTime; reaching 0 clamps the
                // value and then stopTimer resets.
                time -= Time.deltaTime;
                if(time < 0)
                {
                    time = 0;
                }
            }
            else
            {
                time = Time.time - startTime;
            }

            updateLabel();

            if(reverce && time == 0)
            {
                stopTimer();
            }
        }
    }

    //--------------------------------
    // Statis
    //--------------------------------

    public static string formatTime(float _t)
    {
        // 125.7 s gives minute 2 and second 5, shown as 02:05; minutes are not capped at 59.
        int minute = Mathf.FloorToInt(_t / 60);
        int second = Mathf.FloorToInt(_t - minute * 60);
        return string.Format("{0:00}:{1:00}", minute, second);
    }

    public static string formatTimeWithH(System.TimeSpan t)
    {
        // 3725 s shows as 1:02:05; hours come from TotalHours, so whole days fold into them.
        return string.Format("{0:D1}:{1:D2}:{2:D2}", (int)t.TotalHours, t.Minutes, t.Seconds);
    }
}
