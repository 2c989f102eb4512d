/*
 * Runs a video scene's fade-in on start and a two-step skip: the first skip request only shows a
 * tooltip, and the second fades the screen to opaque and loads the level in runLevel. showScene
 * and hideSceneCor both drive the alpha of the fadeScene image over 1.3 seconds, in opposite
 * directions. The tooltip's scale animations are started and stopped by name, so showing one stops
 * the other and the two never fight over the scale.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class VideoScene : MonoBehaviour 
{
    public int runLevel = 1;
    
    public Camera startCamera;
    public LanguageString tooltip;
    public Image fadeScene;
    /// <summary>
    /// Set when a hide starts and never cleared, so the fade-out and level load run at most once
    /// per scene instance.
    /// </summary>
    private bool inHide;
    
    void Start () 
    {
        SoundObject.mute = false;

        DB.addVideoWatched(Application.loadedLevel);

        StartCoroutine ("showScene");
    }
    
    public void skipVideo()
    {
        // skip video
        
        if (tooltip.gameObject.activeSelf)
        {
            // A visible tooltip means the first skip request already happened, so this second
            // request leaves the scene.
            skipAndLoadLevel();
        }
        else 
        {
            setTooltip("skipVideo");
        }            
    }

    IEnumerator showScene()
    {
        
        yield return new WaitForSeconds(.1F);
        // A mask of -1 sets every culling bit, so from here on the camera renders all layers.
        startCamera.cullingMask = -1;

        Color col = fadeScene.color;
        
        float startTime = Time.time;
        float dur = 1.3f;
                
        fadeScene.transform.SetParent(this.transform);
        fadeScene.gameObject.SetActive(true);
        while (Time.time <= startTime + dur)
        {
            float delta = (Time.time - startTime) / dur;
            // Alpha falls linearly from 1 to 0; 0.65 seconds in, delta is 0.5 and alpha is 0.5.
            col.a = Mathf.Lerp(1f, 0, delta);
            fadeScene.color = col;
            yield return new WaitForEndOfFrame();
        }
        fadeScene.gameObject.SetActive(false);
    }

    IEnumerator hideSceneCor()
    {
        inHide = true;
        
        yield return new WaitForSeconds(.1F);
        Color col = fadeScene.color;
        fadeScene.gameObject.SetActive(true);
        
        float startTime = Time.time;
        float dur = 1.3f;

        fadeScene.transform.SetParent(this.transform);
        fadeScene.gameObject.SetActive(true);
        while (Time.time <= startTime + dur)
        {
            float delta = (Time.time - startTime)/ dur;
            // 1 - Lerp(1, 0, delta) equals delta, so alpha rises from 0 to 1; the loop can stop
            // just short of 1, which is why alpha is set to 1 after it.
            col.a = 1f - Mathf.Lerp(1f, 0, delta);
            fadeScene.color = col;
            yield return new WaitForEndOfFrame();
        }        
        
        col.a = 1f;
        fadeScene.color = col;
        
        LevelLoader.obj.loadLevelProgress(runLevel);
        
    }
    
    
    public void skipAndLoadLevel()
    {
        if (!inHide) StartCoroutine("hideSceneCor");        
    }
    
    
    public void setTooltip(string _name)
    {
        tooltip.setText(_name, true);
        tooltip.transform.SetParent(tooltip.transform.parent);
        // Stopping by name only reaches coroutines that were started by name, which is why both
        // scale animations are started with strings.
        StopCoroutine("animateObjScaleHide");
        StartCoroutine("animateObjScaleShow", tooltip.transform);
    }

    public void disableTooltip()
    {      
        StopCoroutine("animateObjScaleShow");
        StartCoroutine("animateObjScaleHide", tooltip.transform);        
    }
    
    
    IEnumerator animateObjScaleShow(Transform _obj)
    {
        float duration = 1f;
        // Unscaled time keeps the tooltip animating even when Time.timeScale is zero.
        float startTime = Time.unscaledTime;        
        _obj.localScale = Vector3.zero;
        
        _obj.gameObject.SetActive(true);
        
        while (Time.unscaledTime < startTime + duration)
        {
            float delta = Ani.ElasticEaseOut(Time.unscaledTime - startTime, 0, 1, duration);
            _obj.localScale = Vector3.one * delta;
            yield return new WaitForEndOfFrame();            
        }
        // Snaps to full size, because the eased value on the last frame can fall short of 1.
        _obj.localScale = Vector3.one;
    }

    IEnumerator animateObjScaleHide(Transform _obj)
    {
        float duration = 0.3f;
        float startTime = Time.unscaledTime;
        
        while (Time.unscaledTime < startTime + duration)
        {
            float delta = Ani.Linear(Time.unscaledTime - startTime, 0, 1, duration);        
            _obj.localScale = Vector3.one * (1 - delta);
            yield return new WaitForEndOfFrame();            
        }
        _obj.localScale = Vector3.zero;
        _obj.gameObject.SetActive(false);
    }

}
