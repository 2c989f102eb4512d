/*
 * Turns mouse and touch presses into a control axis and an action flag, plus a "bonus" signal from
 * a wide two-finger touch, a Jump button release or a UI button, which other code polls through
 * getAxis, action and isBonusTouch. Each frame Update reads the press: a press not over UI sets
 * the axis to AxisKey.UpDown, and 0.03 seconds later the action flag turns on. A release or a 0.1
 * second coroutine clears both again. While deactivated, the axis is forced to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

public class Controll : MonoBehaviour
{
    private int axis;
    private bool isDrag = false;
    private Plane plane;
    private bool activated = false;
    private bool continiusControll = false;
    private bool _action = false;
    private bool bonusTouch = false;
    private bool btnBonusTouch;

    public static Controll iAm;

    private float lastTime = 0f;

    void Start()
    {
        // The plane passes through this object with its normal along world X, and
        // getCurPosWorldSpace projects the cursor onto it.
        plane = new Plane(Vector3.right, transform.position);
    }

    public void continiusControllEnable()
    {
        continiusControll = true;
    }

    public void continiusControllDisable()
    {
        continiusControll = false;
    }

    public int getAxis()
    {
        return axis;
    }

    public void activate()
    {
        activated = true;
    }

    public void deActivate()
    {
        activated = false;
    }


    bool isControllStart()
    {
        // The first touch's finger id is passed, or -1 for the mouse pointer, so presses on UI
        // elements are ignored.
        int pointerId = Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1;
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject(pointerId))
        {
            return true;
        }
        return false;
    }
    bool isControllEnd()
    {
        if (Input.GetMouseButtonUp(0))
        {
            return true;
        }
        return false;
    }
    public static Controll obj
    {
        get
        {
            if (iAm == null)
            {
                iAm = Player.obj.GetComponent<Controll>();

            }
            return iAm;
        }
    }
    public Vector3 getCurPosWorldSpace()
    {
        RaycastHit hit;
        Ray ray = Camera2D.obj.getLookCamera().ScreenPointToRay(Input.mousePosition);

        float dist = 100f;
        Vector3 hitPoint = Vector3.zero;
        // If the ray runs parallel to the plane or points away from it, the result stays
        // Vector3.zero.
        if (plane.Raycast(ray, out dist))
        {
            hitPoint = ray.GetPoint(dist);
        }
        return hitPoint;
    }
    void onControll()
    {
        // A press within 0.05 seconds of the last accepted one is ignored, and isDrag blocks any
        // further press until release.
        if (Time.unscaledTime < lastTime + 0.05f) return;
        if (!isDrag)
        {
            isDrag = true;
            axis = AxisKey.UpDown;
            lastTime = Time.unscaledTime;
            return;            
        }        
    }
    public void onControllEnd()
    {
        axis = 0;
        _action = false;
    }

    public bool action()
    {
        return _action;
    }


    public bool isBonusTouch()
    {
        return bonusTouch || btnBonusTouch;
    }

    public void tapBonusBtn()
    {
        // The flag lives until the end of the frame, so isBonusTouch reports the button for about
        // one frame.
        btnBonusTouch = true;
        StartCoroutine("delayTurnOffBonus");
    }

    IEnumerator delayTurnOffBonus()
    {
        yield return new WaitForEndOfFrame();
        btnBonusTouch = false;
    }

    IEnumerator delayEndControl()
    {
        yield return new WaitForSeconds(0.1f);
        onControllEnd();
    }
    void Update()
    {
        if (isControllStart())
        {
            onControll();

            // Without continuous control a tap gives only a short pulse, for example axis set at
            // 1.00 s, action from about 1.03 s, both cleared at about 1.10 s.
            if (!continiusControll)
                StartCoroutine("delayEndControl");
        }
        
        if (isControllEnd())
        {
            isDrag = false;
            if (continiusControll)
                onControllEnd();
        }
        // Zeroing the axis here lets the branch below clear _action on the same frame.
        if (!activated) axis = 0;

        if (axis == AxisKey.UpDown && !_action )
        {

            if (Time.unscaledTime - lastTime >= 0.03f)
            {
                if (Input.touchCount > 1)
                    onControllEnd();
                else
                    _action = true;
            }
        } else if(axis == 0)
        {
            _action = false;
        }

        if (Input.GetButtonUp("Jump") || Input.touchCount > 1)
        {
            if (Input.touchCount > 1)
            {
                // The touches must be more than a tenth of the screen width apart, which is 108 px
                // on a 1080 px wide screen.
                float dif = Screen.width / 10f;
                if (Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position) > dif)
                {
                    bonusTouch = true;
                }
                else
                {
                    bonusTouch = false;
                }
            }
            else
            {
                bonusTouch = true;
            }
        } else
        {
            bonusTouch = false;
        }
    }
}
