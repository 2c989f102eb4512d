/*
 * Serializable entries that pair a GameObject with a delay and an isOn flag. Each subclass's turn
 * flips isOn and applies the active or inactive variant of its effect, chosen by the isOn value
 * before the flip. The base turn does nothing. ActivateDeactivateObj drives these entries through
 * its delay and isOn checks.
 */
using UnityEngine;

[System.Serializable]
public class ComplexObject
{
    public GameObject obj;
    public float delay;
    /// <summary>
    /// Current state; each turn toggles it once, so callers choose which entries to turn by
    /// comparing it.
    /// </summary>
    public bool isOn;

    public virtual void turn()
    {
    }
}

[System.Serializable]
public class ObjectWithInt : ComplexObject
{
    public int valueActive;
    public int valueUnactive;

    /// <summary>
    /// Only toggles the flag; neither value is applied here.
    /// </summary>
    public override void turn()
    {
        isOn = !isOn;
    }
}

[System.Serializable]
public class ObjectWithBool : ComplexObject
{
    public bool activate;
    public bool bakeOnActivate;

    public override void turn()
    {
        if (!isOn)
        {
            isOn = !isOn;
            // activate is the state set on turning on, and turning off sets its opposite. So
            // activate false hides the object on turn-on and shows it on turn-off.
            obj.SetActive(activate);
            // Static batching of the object's children runs only when the object is being shown.
            if (activate && bakeOnActivate)
                StaticBatchingUtility.Combine(obj);
        }
        else
        {
            isOn = !isOn;
            obj.SetActive(!activate);
        }
    }
}

[System.Serializable]
public class ObjectWithStringDelay : ComplexObject
{
    public string messageActive;
    public string messageUnactive;

    public override void turn()
    {
        if (!isOn)
        {
            isOn = !isOn;
            obj.SendMessage(messageActive);
        }
        else
        {
            isOn = !isOn;
            obj.SendMessage(messageUnactive);
        }
    }
}

[System.Serializable]
public class ObjectWithParticle : ComplexObject
{
    public bool activate;
    private ParticleSystem particles;

    public override void turn()
    {
        // The ParticleSystem is looked up once and cached; if there is none, turn only toggles
        // isOn.
        if (particles == null)
            particles = obj.GetComponent<ParticleSystem>();

        if (!isOn)
        {
            isOn = !isOn;
            if (particles != null)
            {
                if (activate)
                    particles.Play();
                else
                    particles.Stop();
            }
        }
        else
        {
            isOn = !isOn;
            if (particles != null)
            {
                if (!activate)
                    particles.Play();
                else
                    particles.Stop();
            }
        }
    }
}

[System.Serializable]
public class ObjectWithColor : ComplexObject
{
    public Color activeColor;
    public Color unactiveColor;

    public override void turn()
    {
        // Reading renderer.material gives this renderer its own material instance, so other
        // objects sharing the material keep their color.
        Material mat = obj.renderer.material;
        if (!isOn)
        {
            isOn = !isOn;
            mat.SetColor("_Color", activeColor);
        }
        else
        {
            isOn = !isOn;
            mat.SetColor("_Color", unactiveColor);
        }
    }
}

[System.Serializable]
public class ObjectWithMaterial : ComplexObject
{
    public Material activeMat;
    public Material unactiveMat;

    public override void turn()
    {
        if (!isOn)
        {
            isOn = !isOn;
            // The whole material is replaced by the active or the inactive one.
            obj.renderer.material = activeMat;
        }
        else
        {
            isOn = !isOn;
            obj.renderer.material = unactiveMat;
        }
    }
}
