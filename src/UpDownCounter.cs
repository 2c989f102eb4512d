/*
 * Plus/minus counter bounded by minMax that updates a Counter display and disables the button at
 * each bound.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpDownCounter : MonoBehaviour {


    public Counter counter;
    public UnityEngine.UI.Button up;
    public UnityEngine.UI.Button down;
    public Vector2 minMax = new Vector2(1, 10);

    /// <summary>
    /// Starts at 1, but the display and buttons are set only by setValue.
    /// </summary>
    private int curCount = 1;
    public int count
    {
        get
        {
           return curCount;
        }
    }

    Callback upDelegate, downDelegate;

    public void setDelegates(Callback _upDelegate, Callback _downDelegate)
    {
        upDelegate = _upDelegate;
        downDelegate = _downDelegate;
    }

    public void setValue(int val)
    {
        // Out-of-range values are clamped by a recursive call: with minMax (1, 10), 12 becomes
        // setValue(10), which disables up.
        if (val >= minMax.x && val <= minMax.y)
        {
            counter.setCount(val);
            up.interactable = val != minMax.y;
            down.interactable = val != minMax.x;
            curCount = val;
        }
        else if (val < minMax.x)
        {
           setValue((int)minMax.x);
        }
        else if (val > minMax.y)
        {
            setValue((int)minMax.y);
        }
    }

    public void upEvent()
    {
        Menu.btnSound();
        setValue(curCount + 1);
        // Delegates run even when the value was already at its bound and did not change.
        if (upDelegate != null)
        {
            upDelegate();
        }
    }

    public void downEvent()
    {
        Menu.btnSound();
        setValue(curCount - 1);
        if (downDelegate != null)
        {
            downDelegate();
        }
    }
}
