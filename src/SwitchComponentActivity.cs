/*
 * When triggered, enables or disables one kind of component (Animator, Rigidbody or Collider) on
 * each listed object, and optionally on all its descendants.
 */
using UnityEngine;

public class SwitchComponentActivity : TagTrigger
{
    public ObjectWithComponents[] objects;

    public override void run(Transform destructor)
    {
        foreach (ObjectWithComponents obj in objects)
        {
            // Null entries in the array are skipped.
            if (obj != null)
            {
                obj.run();
            }
        }
    }
}

[System.Serializable]
public class ObjectWithComponents
{
    public GameObject obj;
    public ComponentType compType;
    /// <summary>
    /// Each recursive call re-checks withChild, so it reaches every descendant, not just direct
    /// children.
    /// </summary>
    public bool withChild;
    public Activity activity = Activity.disable;

    public void run()
    {
        runRecurs(obj);
    }

    private void runRecurs(GameObject _obj)
    {
        if (_obj != null)
        {

            // Objects lacking the chosen component are skipped, but their children are still
            // visited.
            switch (compType)
            {
                case ComponentType.AnimatorComp:
                    var anim = _obj.GetComponent<Animator>();
                    if (anim != null)
                    {
                        anim.enabled = isEnable(activity);
                    }
                    break;
                case ComponentType.RigidbodyComp:
                    var rigid = _obj.GetComponent<Rigidbody>();
                    if (rigid != null)
                    {
                        // For Rigidbody the switch is inverted: enable makes the body simulated
                        // (isKinematic false), while disable makes it kinematic and also adds a
                        // force of one unit upward.
                        rigid.isKinematic = !isEnable(activity);
                        if (activity == Activity.disable)
                        {
                            rigid.AddForce(0, 1, 0);
                        }
                    }
                    break;
                case ComponentType.ColliderComp:
                    var colld = _obj.GetComponent<Collider>();
                    if (colld != null)
                    {
                        colld.enabled = isEnable(activity);
                    }
                    break;
            }

            if (_obj.transform.childCount > 0 && withChild)
            {
                for (int i = 0; i < _obj.transform.childCount; i++)
                {
                    runRecurs(_obj.transform.GetChild(i).gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Any activity value other than enable is treated as disable.
    /// </summary>
    private bool isEnable(Activity _activity)
    {
        return _activity == Activity.enable;
    }
}
