/*
 * Bundles animation, sound, clothing and enemy-behaviour support code. StateMachine caches each
 * Animator layer's state once per update, so its isIn* checks compare integer hashes instead of
 * querying the Animator again. PlayerSoundController plays one-shot and looping clips, picking
 * footstep and landing clips through SoundPack and SoundSet by surface material name.
 * PlayerClothController instantiates cloth prefabs from Resources, attaches them to bones and
 * keeps BodyCloth's saved name list in sync through DB.obj. AZ steers an animated enemy toward its
 * first waypoint or the player and sets an integer State for the Animator; AZ_Spear fires its
 * attacks on contact. StateMachine.update must run before the isIn* queries in a frame, or they
 * read the previous frame's cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 集中化管理脚本于动画机制之间的连结性
/// 缓存动画机的状态，避免对动画机进行重复性的访问，提高测试运行效率，避免重复频繁的访问代码。
/// </summary>
public class StateMachine
{
	/// <summary>
	/// True while layer 0 is blending between states; while it is set, isInBase reports false for
	/// every state name.
	/// </summary>
	public bool inBaseTrans;

	/// <summary>
	/// Layer 1 counterpart of inBaseTrans; it is refreshed only when the Animator has at least two
	/// layers, and otherwise keeps its last value.
	/// </summary>
	public bool inSecTrans;

	/// <summary>
	/// Layer 2 counterpart, refreshed only when the Animator has at least three layers.
	/// </summary>
	public bool inCinemaTrans;

	
//当前状态的名称缓存
	private int baseNameHash;

	/// <summary>
	/// Full-path hash of layer 1's current state, which isInSec compares against hashes of
	/// "UpperBody." names.
	/// </summary>
	private int secNameHash;

	/// <summary>
	/// Full-path hash of layer 2's current state, which isInCinematic compares against hashes of
	/// "Cinematic." names.
	/// </summary>
	private int cinemaNameHash;
	
	/// <summary>
	/// Must be assigned before update or any getter or setter is called, because every member
	/// dereferences it.
	/// </summary>
	public Animator anim;		

	//记录动画片控制器的状态
	public void update()
	{
		// Layer 0 is always read; the layerCount guards below keep an Animator with fewer layers
		// from being asked about layers it lacks.
		inBaseTrans = anim.IsInTransition(0);
		baseNameHash = anim.GetCurrentAnimatorStateInfo(0).nameHash;

		if (anim.layerCount > 1) {			
			inSecTrans = anim.IsInTransition(1);
			secNameHash = anim.GetCurrentAnimatorStateInfo(1).nameHash;
		} 
		if (anim.layerCount > 2) {			
			inCinemaTrans = anim.IsInTransition(2);
			cinemaNameHash = anim.GetCurrentAnimatorStateInfo(2).nameHash;
		} 
	}

	//需要去动画片控制器中本地动画状态进行比较
	//清晰而且泛用性比较高
	public bool isInJump(string stateName)
	{
		// Prefixes a sub-state-machine path; for example, isInJump("Start") hashes "Jump.Start"
		// and compares it with the cached layer 0 hash. The five wrappers below follow the same
		// pattern.
		return isInBase("Jump."+stateName);
	}
	
	public bool isInSwim(string stateName)
	{
		return isInBase("Swim."+stateName);
	}

	public bool isInRope(string stateName)
	{
		return isInBase("Rope."+stateName);
	}
	
	public bool isInWallJump(string stateName)
	{
		return isInBase("WallSmack."+stateName);
	}
	
	
	public bool isInCatch(string stateName)
	{
		return isInBase("Catch."+stateName);
	}
	public bool isInLocomotion(string stateName)
	{
		return isInBase("Locomotion."+stateName);
	}
	
	public bool isInBase(string stateName)
	{
		// A transition in progress counts as being in no state, so callers get true only after the
		// blend has finished.
		if (inBaseTrans == false) {
			// The name is hashed again on every call; only the Animator side is cached.
			if (baseNameHash == Animator.StringToHash(stateName)) {
				return true;
			}
		}
		return false;		
	}

	public bool isInSec(string stateName)
	{
		if (inSecTrans == false) {
			// Layer 1 states are looked up under the UpperBody sub-machine, so callers pass only
			// the short name.
			if (secNameHash == Animator.StringToHash("UpperBody." + stateName)) {
				return true;
			}
		}
		return false;		
	}

	public bool isInCinematic(string stateName)
	{
		if (inCinemaTrans == false) {
			if (cinemaNameHash == Animator.StringToHash("Cinematic." + stateName)) {
				return true;
			}
		}
		return false;
	}	

	//函数的重载

	public int getInt(string name)
	{
		// Parameter reads and writes go straight to the Animator; only state and transition info
		// is cached.
		return anim.GetInteger(name);
	}
	
	public bool getBool(string name)
	{
		return anim.GetBool(name);
	}
	
	public float getFloat(string name)
	{
		return anim.GetFloat(name);
	}
	
	public void setVar(string name, int value)
	{
		anim.SetInteger(name, value);
	}
	
	public void setVar(string name, bool value)
	{
		anim.SetBool(name, value);
	}
	
	public void setVar(string name, float value)
	{
		anim.SetFloat(name, value);
	}
	
	/// <summary>
	/// This overload takes no value and fires a trigger parameter instead of setting one.
	/// </summary>
	public void setVar(string name)
	{
		anim.SetTrigger(name);		
	}
}

//PlayerSoundController.cs
[RequireComponent(typeof(AudioSource))]
public class PlayerSoundController:MonoBehaviour
{
    /// <summary>
    /// Footstep and landing clips are grouped into surface sets, so a physic material name can
    /// select among them.
    /// </summary>
    public SoundPack footsteps;
    public SoundSet jump;
    public SoundPack landing;
    public AudioClip ropeThrow;
    public SoundPack ropeCatch;
    public AudioClip slide;
    public AudioClip ropeSlide;
    public AudioClip fallingInWater;
    public AudioClip outFromWater;

    /// <summary>
    /// A single AudioSource serves both one-shots and the looping slide sounds, so starting one
    /// slide loop replaces the other's clip.
    /// </summary>
    AudioSource soundPlayer;
    float lastFootstepTime;
    /// <summary>
    /// This is the minimum number of seconds between footsteps; playFootstep ignores calls that
    /// arrive sooner.
    /// </summary>
    float footstepDelay = 0.33f;
    /// <summary>
    /// Blocks repeated landing sounds until another one-shot plays or resetLanding clears the flag.
    /// </summary>
    bool justLanded;
    bool inSlide;
    bool inRopeSlide;
    AudioReverbFilter caveFilter;
    bool inCave;

    void Start()
    {
        soundPlayer = transform.GetComponent<AudioSource>();
        // Volume is read once from the saved options at start; later changes to the options are
        // not picked up here.
        soundPlayer.volume = DB.obj.getOptionsInfo().soundVolume;

        // enterCave and exitCave expect this component to be present on the same object.
        caveFilter = transform.GetComponent<AudioReverbFilter>();
    }

    void Update()
    {
        // Pitch follows Time.timeScale, so audio slows and speeds along with the game.
        soundPlayer.pitch = Time.timeScale;
    }

    public void playJump()
    {
        playOneShot(jump.getRandomClip());
    }

    public void playJumpFromWater()
    {
        playOneShot(outFromWater);
    }

    public void playFallingInWater()
    {
        playOneShot(fallingInWater);
    }

    public void enterCave()
    {
        // The flag check stops the filter being re-enabled each step, because OnTriggerStay calls
        // this repeatedly.
        if (!inCave)
        {
            inCave = true;
            caveFilter.enabled = true;
        }
    }

    public void exitCave()
    {
        if ( inCave ) 
		{
            inCave = false;
            caveFilter.enabled = false;
        }
    }

    public void playSlide()
    {
        // Only the first call starts the loop and later calls do nothing while sliding, so this
        // can safely be called every frame.
        if (!inSlide)
        {
            soundPlayer.clip = slide;
            soundPlayer.loop = true;
            soundPlayer.Play();
            inSlide = true;
        }
    }

    public void resetSlide()
    {
        if (inSlide)
        {
            // Clearing the flag lets the next playSlide call start the loop again.
            inSlide = false;
            soundPlayer.Stop();
            soundPlayer.loop = false;
        }
    }

    public void playRopeSlide()
    {
        if (!inRopeSlide)
        {
            soundPlayer.clip = ropeSlide;
            soundPlayer.loop = true;
            soundPlayer.Play();
            inRopeSlide = true;
        }
    }

    public void resetRopeSlide()
    {
        if (inRopeSlide)
        {
            inRopeSlide = false;
            soundPlayer.Stop();
            soundPlayer.loop = false;
        }
    }

    public void playRopeCatch(string matName)
    {
        // Unknown material names map to the def set, and getClipByName then falls back again to
        // the def clips.
        SoundSetName setName = SoundPack.physMatToSetName(matName);
        AudioClip clip = ropeCatch.getClipByName(setName);
        playOneShot(clip);
    }

    public void playRopeThrow()
    {
        playOneShot(ropeThrow);
    }

    public void playLanding(string matName)
    {
        // One sound per landing: justLanded stays true until resetLanding or any later one-shot
        // clears it.
        if (justLanded)
            return;

        SoundSetName setName = SoundPack.physMatToSetName(matName);
        AudioClip clip = landing.getClipByName(setName);
        playOneShot(clip);
        justLanded = true;
    }

    public void playFootstep(string matName)
    {
        // The clip is picked before the delay check, so a random pick is made even when the step
        // is skipped.
        SoundSetName setName = SoundPack.physMatToSetName(matName);
        AudioClip clip = footsteps.getClipByName(setName);
        // For example, after a step at Time.time 0.8, a call at 1.0 plays nothing; the next step
        // can play from about 1.13.
        if (Time.time >= lastFootstepTime + footstepDelay)
        {
            playOneShot(clip);
            lastFootstepTime = Time.time;
        }
    }
	
	public void playOneShot(AudioClip clip)
	{
        // Null clips, such as those from an empty SoundSet or a pack without a def set, are
        // silently skipped.
        if (clip != null)
        {
            // Returns early if a call arrives before Start has fetched the AudioSource.
            if (soundPlayer == null)
                return;

            soundPlayer.loop = false;
            soundPlayer.PlayOneShot(clip);
            // Any one-shot that actually plays re-arms playLanding.
            justLanded = false;
        }
	}

    public void resetLanding()
    {
        justLanded = false;
    }

    void OnTriggerStay(Collider other)
    {
        // OnTriggerStay fires every physics step while inside the trigger, and enterCave's flag
        // check turns the repeats into no-ops.
        if (other.tag == "Cave")
        {
            enterCave();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Cave")
        {
            exitCave();
        }
    }
}

//SoundPack.cs
[System.Serializable]
public class SoundPack
{
    /// <summary>
    /// Searched in order by name, so when two sets share a name the first one wins.
    /// </summary>
    public SoundSet[] soundSets;

    /// <summary>
    /// Returns a random clip from the first set whose name matches. If none matches, it retries
    /// once with def and returns null when def is also missing, so the recursion is at most one
    /// level deep.
    /// </summary>
    public AudioClip getClipByName(SoundSetName name)
    {
        for (int i = 0; i < soundSets.Length; i++)
        {
            if (soundSets[i].name == name)
            {
                return soundSets[i].getRandomClip();
            }
        }

        if (name != SoundSetName.def)
        {
            return getClipByName(SoundSetName.def);
        }

        return null;
    }

    /// <summary>
    /// Maps physic material names to sets and folds each NoFriction variant onto its base surface;
    /// for example, "StoneNoFriction" gives stone, and any name not listed gives def.
    /// </summary>
    public static SoundSetName physMatToSetName(string matName)
    {
        switch (matName)
        {
            case "Metal":
                return SoundSetName.metal;
            case "MetalNoFriction":
                return SoundSetName.metal;
            case "Stone":
                return SoundSetName.stone;
            case "StoneNoFriction":
                return SoundSetName.stone;
            case "Sand":
                return SoundSetName.sand;
            case "SandNoFriction":
                return SoundSetName.sand;
            case "Wood":
                return SoundSetName.wood;
            case "WoodNoFriction":
                return SoundSetName.wood;
            default:
                return SoundSetName.def;
        }
    }
}
//SoundSet.cs
[System.Serializable]
public class SoundSet
{
    public SoundSetName name;
    public AudioClip[] clips;

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so with 3 clips the index is 0, 1 or
    /// 2. An empty array yields null.
    /// </summary>
    public AudioClip getRandomClip()
    {
        if (clips.Length > 0)
        {
            return clips[Random.Range(0, clips.Length)];
        }

        return null;
    }
}
//PlayerClothController.cs
public class PlayerClothController : MonoBehaviour
{
	/// <summary>
	/// These are the bone anchors: getClothParent attaches Hair and Eyes to head, Arms to leftPalm
	/// and everything else to root. pelvis is passed to skinned parts as their root bone.
	/// </summary>
	public Transform root;
	public Transform head;
	public Transform leftPalm;
	public Transform pelvis;

	/// <summary>
	/// Holds the saved part names; it is created in Start, so methods that read it must not run
	/// before Start.
	/// </summary>
	BodyCloth bodyCloth;

	/// <summary>
	/// The instance currently worn in each slot, or null when the slot is empty; delCurPart
	/// destroys the instance stored here before a new part takes its place.
	/// </summary>
	ClothPart curHead;
	ClothPart curHair;
	ClothPart curEyes;
	ClothPart curBody;
	ClothPart curLegs;
	ClothPart curArms;
	ClothPart curShoes;
	
	// Use this for initialization
	void Start () {
		// BodyCloth's constructor loads the saved names from DB.obj, and createCloth then wears
		// the saved or default part for each slot.
		bodyCloth = new BodyCloth();
		createCloth();
	}

	public GameObject wearDefaultHead()
	{
		return wearThisCloth(instanceClothPart(bodyCloth.getDefClothPart(ClothPosition.Head)));
	}

	public GameObject wearThisCloth(string partName)
	{
		return wearThisCloth(instanceClothPart(partName));
	}

	public GameObject instanceClothPart(string partName)
	{
		// An empty name means the slot has no part, as with the fallback for eyes and arms, so
		// nothing is loaded.
		if (partName.Length == 0) {			
			return null;
		}

		// Prefabs are looked up by exact name under Cloth in Resources; if the prefab is missing,
		// this returns null.
		GameObject sourcePart = Resources.Load<GameObject>("Cloth/" + partName);		
		if (sourcePart == null) {
			return null;
		}
		
		GameObject partClone = Instantiate(sourcePart) as GameObject;		
		// Renaming drops Unity's "(Clone)" suffix, so later comparisons against saved names match.
		partClone.name = partName;
		return partClone;
	}
	
	public GameObject wearThisCloth(GameObject partClone)
	{
		if (partClone == null) {
			return null;
		}

		// The prefab must carry a ClothPart; its location decides which slot is replaced and where
		// the clone is attached.
		ClothPart clothPart = partClone.GetComponent<ClothPart>();
		PlayerCloth playerCloth = partClone.GetComponent<PlayerCloth>();

		// Skinned parts rebind their bones to this character's skeleton before being attached.
		if (playerCloth != null) {
			playerCloth.setRootBone(pelvis);
		}

		// The old part in the same slot is destroyed before the new one is recorded, so each slot
		// holds at most one worn instance.
		delCurPart(clothPart.location);		

		Transform parent = getClothParent(clothPart);		

		setCurPart(clothPart);

		// Passing false for worldPositionStays keeps the prefab's local offset relative to the new
		// parent bone.
		partClone.transform.SetParent(parent,false);

		return partClone;
	}

	void setSpecificCloth(ClothPart partScript)
	{		
	}


	public void showSkin()
	{
		setSkinActivity(true);
	}
	
	public void hideSkin()
	{
		setSkinActivity(false);
	}

	void setSkinActivity(bool _activity)
	{
		setClothPartActivity(curHead,_activity);
		setClothPartActivity(curHair,_activity);
		setClothPartActivity(curEyes,_activity);
		setClothPartActivity(curBody,_activity);
		setClothPartActivity(curLegs,_activity);
		setClothPartActivity(curArms,_activity);
		setClothPartActivity(curShoes,_activity);
	}

	void setClothPartActivity(ClothPart _part, bool _activity)
	{
		if (_part != null) {			
			_part.gameObject.SetActive(_activity);
		}
	}

	#region dropes
	/// <summary>
	/// Destroys every worn part's GameObject; the saved names in bodyCloth are not changed.
	/// </summary>
	public void dropClothParts()
	{
		dropClothPart (curEyes);
		dropClothPart (curHead);
		dropClothPart (curHair);		
		dropClothPart (curBody);
		dropClothPart (curLegs);
		dropClothPart (curArms);
		dropClothPart (curShoes);
	}
	#endregion

	/// <summary>
	/// Replaces each worn part whose name differs from its saved or fallback name; slots that are
	/// currently empty are skipped and stay empty.
	/// </summary>
	public void makeDefClothParts()
	{
		makeDefClothPart (curEyes);
		makeDefClothPart (curHead);
		makeDefClothPart (curHair);		
		makeDefClothPart (curBody);
		makeDefClothPart (curLegs);
		makeDefClothPart (curArms);
		makeDefClothPart (curShoes);		
	}

	/// <summary>
	/// Wears the saved or fallback part for each of the seven slots; a slot whose name resolves to
	/// empty stays bare.
	/// </summary>
	void createCloth()
	{
		createClothInLoc(ClothPosition.Eyes);
		createClothInLoc(ClothPosition.Head);
		createClothInLoc(ClothPosition.Hair);		
		createClothInLoc(ClothPosition.Body);
		createClothInLoc(ClothPosition.Legs);
		createClothInLoc(ClothPosition.Shoes);
		createClothInLoc(ClothPosition.Arms);
	}

	void savePart(ClothPart _p)
	{
		if(_p != null)
		{			
			// Stores the instance name, which instanceClothPart set to the prefab name, so the
			// part can be reloaded later.
			setClothPart (_p.location, _p.name);
		}
	}

	public void saveSkin()
	{
		// All names are cleared first so that slots with no worn part end up empty; each
		// setClothPart call below then writes the whole list to DB.obj again.
		bodyCloth.dropAllParts ();

		savePart(curEyes);
		savePart(curHead);
		savePart (curHair);
		savePart (curBody);
		savePart (curLegs);
		savePart (curArms);
		savePart (curShoes);
	}

	void createClothInLoc(ClothPosition _loc)
	{
		// wearThisCloth also deletes the current part, but only after a prefab loads; this early
		// delete is what empties the slot when the name resolves to nothing.
		delCurPart(_loc);
		
		string clothName = bodyCloth.getDefClothPart (_loc);
		wearThisCloth (clothName);
	}

	public string getDefClothPart(ClothPosition _loc)
	{
		return bodyCloth.getDefClothPart (_loc);
	}

	void dropClothPart(ClothPart _part)
	{
		if (_part == null) {			
			return;
		}
		
		delCurPart(_part.location);
	}

	void makeDefClothPart(ClothPart _part)
	{
		if (_part == null) {			
			return;
		}
		
		string clothName = bodyCloth.getDefClothPart (_part.location);
		// Compares by GameObject name, which instanceClothPart set to the prefab name.
		if(clothName != _part.gameObject.name)
		{
			delCurPart(_part.location);
			wearThisCloth (clothName);
		}
	}

	public void setClothPart(ClothPosition _pos, string _name)
	{
		bodyCloth.setClothPart (_pos, _name);
	}

	/// <summary>
	/// Clears only the saved name for one slot, so getDefClothPart falls back to its built-in
	/// default; the worn object is not touched.
	/// </summary>
	public void dropClothPart(ClothPosition _pos)
	{
		bodyCloth.dropClothPart (_pos);
	}

	void setCurPart(ClothPart _part)
	{
		// Locations outside the seven slots are not recorded here, though wearThisCloth still
		// attaches the part.
		switch (_part.location) {
		case ClothPosition.Head:
			curHead = _part; break;
		case ClothPosition.Hair:
			curHair = _part; break;
		case ClothPosition.Eyes:
			curEyes = _part; break;
		case ClothPosition.Arms:
			curArms = _part; break;
		case ClothPosition.Body:
			curBody = _part; break;
		case ClothPosition.Legs:
			curLegs = _part; break;
		case ClothPosition.Shoes:
			curShoes = _part; break;
		default:break;
		}
	}


	
	/// <summary>
	/// This only ever clears _answer, so chaining several calls on one flag acts as a logical AND
	/// across the slots.
	/// </summary>
	void compareCurClothPartWithDef(ClothPart _part, ClothPosition _pos ,ref bool _answer)
	{
		string defPartName = bodyCloth.getDefClothPart (_pos);
		
		if (_part != null) {			
			if(_part.name != defPartName)
			{
				_answer = false;
			}
			
		} else {
			// An empty slot counts as matching only when the resolved name is also empty, as for
			// eyes and arms with nothing saved.
			if(defPartName.Length > 0)
			{
				_answer = false;
			}			
		}
	}
	
	public bool isCurSkinIsDef()
	{
		bool isSkinDef = true;
		
		compareCurClothPartWithDef(curHead, ClothPosition.Head, ref isSkinDef);
		compareCurClothPartWithDef(curHair, ClothPosition.Hair, ref isSkinDef);
		compareCurClothPartWithDef(curEyes, ClothPosition.Eyes, ref isSkinDef);
		compareCurClothPartWithDef(curArms, ClothPosition.Arms, ref isSkinDef);
		compareCurClothPartWithDef(curBody, ClothPosition.Body, ref isSkinDef);
		compareCurClothPartWithDef(curLegs, ClothPosition.Legs, ref isSkinDef);
		compareCurClothPartWithDef(curShoes, ClothPosition.Shoes, ref isSkinDef);
		
		return isSkinDef;
	}

    /// <returns>The popup action name.</returns>
    /// <param name="_prodPart">Product part.</param>
    /// <param name="_prod">Product.</param>
	public string getPopupActionName(GameObject _prodPart, InnerNonConsumableProduct _prod)
	{
		// Returns "default" for input that is not a cloth part, "buy" when the product is not
		// bought, "get" when it is bought but is not the saved part, and "drop" when it is the
		// saved part. A saved part whose name starts with "Default" returns "default" instead of
		// "drop".
		string actionName = "default";

		if (_prodPart == null) {			
			
			return actionName;
		}

		ClothPart clothPart = _prodPart.GetComponent<ClothPart>();

		if (clothPart == null) {
			
			return actionName;
		}
		
		string defClothPart = bodyCloth.getDefClothPart (clothPart.location);
		
		if (_prod.Bought) {			
			if (_prodPart.name == defClothPart){ 
				// Parts whose names start with "Default", such as the head fallback "DefaultHead",
				// keep the default action.
				bool isDefault = defClothPart.StartsWith("Default");
				if (isDefault)
				{
					return actionName;
				}
				actionName = "drop";
			} else {
				actionName = "get";
			}
		} else {			
			actionName = "buy";
		}
		
		return actionName;
	}

	public void delCurPart(ClothPosition _loc)
	{
		ClothPart oldPart = getClothPart (_loc);
		if (oldPart != null) {			
			// Destroy is deferred, and the slot field keeps pointing at the old part until
			// setCurPart overwrites it.
			Destroy(oldPart.gameObject);
		}
	}

	Transform getClothParent(ClothPart _part)
	{
		// Unknown locations fall back to root.
		Transform partParent = root;
		switch (_part.location) {
		case ClothPosition.Head:
			partParent = root;
			break;
		case ClothPosition.Hair:
			partParent = head;
			break;
		case ClothPosition.Eyes:
			partParent = head;
			break;
		case ClothPosition.Arms:
			partParent = leftPalm;
			break;
		case ClothPosition.Body:
			partParent = root;
			break;
		case ClothPosition.Legs:
			partParent = root;
			break;
		case ClothPosition.Shoes:
			partParent = root;
			break;
		default:
			partParent = root;
			break;
		}
		return partParent;
	}

	ClothPart getClothPart(ClothPosition _loc)
	{
		ClothPart part = null;
		switch (_loc) {
		case ClothPosition.Head:
			part = curHead;
			break;
		case ClothPosition.Hair:
			part = curHair;
			break;
		case ClothPosition.Eyes:
			part = curEyes;
			break;
		case ClothPosition.Arms:
			part = curArms;
			break;
		case ClothPosition.Body:
			part = curBody;
			break;
		case ClothPosition.Legs:
			part = curLegs;
			break;
		case ClothPosition.Shoes:
			part = curShoes;
			break;
		default:
			break;
		}
		return part;
	}
}
//BodyCloth.cs
[System.Serializable]
public class BodyCloth
{
	/// <summary>
	/// An empty string means nothing is saved for the slot, and getDefClothPart substitutes its
	/// built-in default.
	/// </summary>
	public string head = string.Empty;
	public string hair = string.Empty;
	public string eyes = string.Empty;
	public string body = string.Empty;
	public string legs = string.Empty;
	public string arms = string.Empty;
	public string shoes = string.Empty;

	public BodyCloth()
	{
		// Loads the saved names on construction; when DB.obj is null, every field stays empty.
		getClothParts ();
	}

	public void setClothPart(ClothPosition pos, string name)
	{
		switch (pos) {
		case ClothPosition.Head:
			head = name;
			break;

		case ClothPosition.Hair:
			hair = name;
			break;

		case ClothPosition.Eyes:
			eyes = name;
			break;

		case ClothPosition.Arms:
			arms = name;
			break;

		case ClothPosition.Legs:
			legs = name;
			break;

		case ClothPosition.Body:
			body = name;
			break;
			
		case ClothPosition.Shoes:
			shoes = name;
			break;

		default:
			break;
		}

		// Every single-slot change writes the whole list back immediately.
		saveClothParts ();
	}

	/// <summary>
	/// Unlike the single-slot methods, this does not save; a later setClothPart call persists the
	/// cleared state.
	/// </summary>
	public void dropAllParts()
	{
		head = string.Empty;
		hair = string.Empty;
		eyes = string.Empty;
		arms = string.Empty;
		legs = string.Empty;
		body = string.Empty ;
		shoes = string.Empty;
	}
	
	public void dropClothPart(ClothPosition pos)
	{
		switch (pos) {
		case ClothPosition.Head:
			head = string.Empty ;
			break;
			
		case ClothPosition.Hair:
			hair = string.Empty;
			break;
			
		case ClothPosition.Eyes:
			eyes = string.Empty;
			break;
			
		case ClothPosition.Arms:
			arms = string.Empty;
			break;
			
		case ClothPosition.Legs:
			legs = string.Empty;
			break;
			
		case ClothPosition.Body:
			body = string.Empty ;
			break;
			
		case ClothPosition.Shoes:
			shoes = string.Empty;
			break;
			
		default:
			break;
		}

		saveClothParts ();
	}

	void saveClothParts()
	{
		// Persisted as seven names joined by commas in the fixed order head, hair, eyes, arms,
		// legs, body, shoes, which getClothParts reads back by index.
		DB.obj.saveClothParts (head + "," + hair + "," + eyes + "," + arms + "," + legs + "," + body + "," + shoes);
	}

	void getClothParts()
	{
		if(DB.obj == null)
		{
			return;
		}

		string parts = DB.obj.getClothPartsString ();		
		// Split keeps empty entries, so ",,,,,," still gives 7 empty fields.
		string[] strArray = parts.Split(new char [] {','});

		// With fewer than seven fields every name stays empty and falls back to the defaults;
		// extra fields are ignored.
		if (strArray.Length >= 7) {
			head = strArray[0];
			hair = strArray[1];
			eyes = strArray[2];
			arms = strArray[3];
			legs = strArray[4];
			body = strArray[5];
			shoes = strArray[6];
		}
	}

	public string getDefClothPart(ClothPosition pos)
    {
		// Eyes and arms have no built-in fallback, so an empty saved name leaves those slots bare.
		string ans = string.Empty;
		switch (pos) {
		case ClothPosition.Head:
			ans = head.Length > 0 ? head : "DefaultHead";
			break;
		case ClothPosition.Hair:
			ans = hair.Length > 0 ? hair : "CoolHair";
			break;
		case ClothPosition.Eyes:
			ans = eyes.Length > 0 ? eyes : string.Empty;
			break;
		case ClothPosition.Arms:
			ans = arms.Length > 0 ? arms : string.Empty;
			break;
		case ClothPosition.Legs:
			ans = legs.Length > 0 ? legs : "StreetLegs";
			break;
		case ClothPosition.Body:
			ans = body.Length > 0 ? body : "StreetJacket";
			break;
		case ClothPosition.Shoes:
			ans = shoes.Length > 0 ? shoes : "StreetShoes";
			break;
		default:
			break;
		}
		return ans;
	}
}
//ClothPart.cs
public class ClothPart : MonoBehaviour
{
	/// <summary>
	/// The slot this part occupies; the controller reads it to replace, attach and save the part.
	/// </summary>
	public ClothPosition location;
}

//PlayerCloth.cs
public class PlayerCloth:MonoBehaviour
{
    [SerializeField]
	public BoneIndexes[] boneIndexes;

    void Awake()
    {
       
    }

    public void setRootBone(Transform _root)
    {
		// Rebinds the mesh to another skeleton by resolving each stored child-index path under
		// _root.
		SkinnedMeshRenderer smr = transform.GetComponent<SkinnedMeshRenderer>();		
		Transform[] boneTransforms = gatherBones(_root);
		smr.bones = boneTransforms;		
		smr.rootBone = _root;		
    }

	Transform[] gatherBones(Transform root)
	{
		Transform[] bones = new Transform[boneIndexes.Length];

		// Order is preserved, so mesh bone i comes from boneIndexes[i].
		for (int i = 0; i < bones.Length; i++) {
			bones[i] = findBoneInRoot(root,boneIndexes[i]);
		}

		return bones;
	}

	Transform findBoneInRoot(Transform root, BoneIndexes bi)
	{
		Transform bone = root;
		
		// Walks down the hierarchy by child index; for example, {0, 2} resolves to the third child
		// of root's first child, and an empty path returns root itself.
		for (int i = 0; i < bi.indexes .Length; i++) {
			bone = bone.GetChild (bi.indexes[i]);
		}
		
		return bone;
	}
}

[System.Serializable]
public class BoneIndexes
{
    /// <summary>
    /// Only the indexes are used for the lookup; the name is not read here.
    /// </summary>
    public string boneName;
	public int[] indexes;
}
//AZ.cs
[RequireComponent(typeof(PlayerSoundController))]
public class AZ : Muk
{
    /// <summary>
    /// Multiplier applied to the Animator's Velocity parameter while running.
    /// </summary>
    public float azSpeed = 1f;
    /// <summary>
    /// Facing and travel direction along world z; true means toward larger z.
    /// </summary>
    bool toRight = true;
    /// <summary>
    /// Written to the Animator's Cinematic integer at start; rise later sets it to 2.
    /// </summary>
    public int cinematic = 0;
	public GameObject[] subComponents;	
	
	public Aura auraGround;	

	public ParticleSystem spearParticles;
	public ParticleSystem punchFloorParticles;
	public ParticleSystem turboFly;
	public bool activateSubComAtStart = false;

	public ObjectMessageInfo messageAfterDie;

    /// <summary>
    /// A waypoint overrides the player as target: whenever the list is not empty, its first entry
    /// is chased.
    /// </summary>
    List<Waypoint> waypoints;

	Interface inter;
    Animator anim;
	Player player;
    /// <summary>
    /// Euler angles for facing +z (fwd) and the reverse facing (bwd, turned 180 degrees about y).
    /// </summary>
    Vector3 fwd;
    Vector3 bwd;

    /// <summary>
    /// The last value from needState, where 0 is idle, 1 run and 2 jump according to its inline
    /// labels; FixedUpdate moves the body only when it is 1.
    /// </summary>
    int state;

    bool paused;

    /// <summary>
    /// Tracks whether subComponents are active, so activate and deactivate act only on a change.
    /// </summary>
    bool subCompActivated;
	
	PlayerSoundController soundController;

    /// <summary>
    /// Ensures the after-death message is sent only once.
    /// </summary>
    bool sended;


	/// <summary>
	/// While either of these upper-body states is playing, needState does not start another spear
	/// attack.
	/// </summary>
	static int punchState = Animator.StringToHash("UpperBody.AZ_punch");
	static int spearState = Animator.StringToHash("UpperBody.AZ_Run_WallBrake");

    // Use this for initialization
    void Start()
    {
        grabDoll();
		inter = Interface.getInterface();
        anim = transform.GetComponent<Animator>();
        anim.SetInteger("Cinematic", cinematic);
        waypoints = new List<Waypoint>();
		player = Player.getPlayer();
        fwd = new Vector3(0f, 0f, 0f);
        bwd = new Vector3(0, 180f, 0f);
        // Called once for its side effects: it sets toRight and may start a spear attack. The
        // returned state is discarded.
        needState();
		
		if(activateSubComAtStart)
			activateSubComponents();
		else
		{
			// The flag is forced to true so that deactivateSubComponents does not return early and
			// actually switches the objects off.
			subCompActivated = true;
			deactivateSubComponents();
		}		

		soundController = transform.GetComponent<PlayerSoundController>();
    }

	public void fly()
	{
		// Refuses to start flying once the player is dead; stopFly has no such check and also
		// resumes movement by calling play.
		if (!player.isDie) {
				anim.SetBool ("Fly",true);
				turboFly.gameObject.SetActive(true);
		}
	}

	public void stopFly()
	{
		anim.SetBool("Fly",false);
		turboFly.gameObject.SetActive(false);
		play ();
	}

    void addWaypoint(Waypoint _wp)
    {
        waypoints.Add(_wp);
    }




    void removeWaypoint(Waypoint wp)
    {
        waypoints.Remove(wp);
    }

	public void makeSpear()
	{
        if (!player.isDie && !isDie)
        {
            anim.SetTrigger("Spear");

            if (spearParticles != null)
            {
                spearParticles.Play();
                // SendMessage requires a receiver by default, so the particle object needs a boom
                // method.
                spearParticles.gameObject.SendMessage("boom");
            }
        }
	}
	
	public void punchFloor()
	{		
		if (!player.isDie && !isDie) {
			anim.SetTrigger ("PunchFloor");			
		}
	}

	
	public void PunchFloorBoom()
	{
		if (punchFloorParticles != null) {
			punchFloorParticles.Play();
			punchFloorParticles.gameObject.SendMessage("boom");			
		}
	}
	
	void rise()
	{
		activateSubComponents();		
		// Switches the Animator's Cinematic parameter to 2 once the subcomponents are shown.
		anim.SetInteger("Cinematic", 2);
	}
	
	void activateSubComponents()
	{
		if (subCompActivated)
		{
			return;			
		}
		
		foreach (GameObject o in subComponents) {			
			o.SetActive(true);			
		}
		
		subCompActivated = true;
	}

	void deactivateSubComponents()
	{
		if (!subCompActivated)
		{
			return;			
		}
		
		foreach (GameObject o in subComponents) {			
			o.SetActive(false);			
		}
		
		subCompActivated = false;
	}
    

    public void pause()
    {
        // While paused, needState returns idle instead of run or jump, but the close-range spear
        // check still runs.
        paused = true;
    }

    public void play()
    {
        paused = false;
    }

	void foot()
	{
		Camera2D.shakeCamStatic(0.05f,0.02f);
	}

    int needState()
    {
        // Reads layer 2, the same layer whose transition state gates the spear attack below.
        int curState = anim.GetCurrentAnimatorStateInfo(2).nameHash;	

        int defState = 0;//"Idle"

        Transform target = (waypoints.Count > 0)
            ? waypoints[0].transform
            : player.transform;

        // Distances are measured on z and y only; x is ignored.
        float horzDistance = Mathf.Abs(transform.position.z - target.position.z);
        if (transform.position.z < target.position.z)
        {
            toRight = true;
        }
        else
        {
            toRight = false;
        }


        float verticalDistance = Mathf.Abs(transform.position.y - target.position.y);

        // In the air the result is jump (2), or idle while paused.
        if (!auraGround.isOnGround())
        {
            if (paused)
            {
                return defState;
            }
            else
            {
                return 2;//"Jump"
            }
        }
        else
        {
            // On the ground, more than 1.1 units away on z means run; for example, 1.5 away gives
            // 1, while 1.0 away falls through to the close-range branch.
            if (horzDistance > 1.1f)
            {	
				if (paused) {				
					return defState;					
				}	

                return 1; //"Run"
            }
            else
            {				
				// At close range, a target more than 2.3 units above or below and under 1 unit
				// away on z keeps AZ idle; a dead AZ also stays idle.
				if((verticalDistance > 2.3f && horzDistance < 1f) || isDie)
				{					
					return defState;								
				}

                // A spear attack starts only when AZ is close vertically, the player is alive,
                // layer 2 is not blending and neither attack state is playing, which stops it
                // re-triggering every frame.
                if (verticalDistance < 2.3f && !player.isDie && !anim.IsInTransition(2) && curState != punchState && curState != spearState)
                {
                    makeSpear();
                }
            }
        }

        // Close range always reports idle, even when a spear attack was just triggered.
        return defState;
    }

    // Update is called once per frame
    void Update()
    {
		// The behaviour runs only after inter.started and while both AZ and the player are alive;
		// otherwise State is forced to idle.
		if (inter.started && !player.isDie && !isDie) {
			state = needState ();
			anim.SetInteger ("State", state);
		} else {
			anim.SetInteger ("State", 0);
		}

		if (isDie) {
			deactivateSubComponents();

			// The message is sent once after death; the subcomponents are switched off every
			// frame, but their flag makes every call after the first a no-op.
			if(messageAfterDie.obj != null && !sended)
			{	
				messageAfterDie.obj.SendMessage(messageAfterDie.message);
				sended = true;
			}
		}
    }

    void FixedUpdate()
    {
		if (rigidbody == null || isDie)
		{
			return;
		}
        // Eases the rotation toward fwd or bwd each physics step; with a 0.02 s step, the Slerp
        // fraction is 0.12.
        rigidbody.rotation = Quaternion.Slerp(rigidbody.rotation,
                                            Quaternion.Euler((toRight) ? fwd : bwd),
                                            Time.fixedDeltaTime * 6f);

        // Only the z velocity is replaced and y is kept, so gravity still acts; for example, a
        // Velocity of 2 with azSpeed 1.5 while moving left gives z = -3.
        if (state == 1 && !rigidbody.isKinematic)
        {
            float horVelocity = anim.GetFloat("Velocity");
            horVelocity *= (toRight) ? azSpeed : -azSpeed;
			Vector3 velocity = rigidbody.velocity;
			velocity.z = horVelocity;
            rigidbody.velocity = velocity;
            
			// Footsteps are requested on every physics step while running, and playFootstep's
			// delay limits how often they sound.
			soundController.playFootstep(auraGround.getMaterialName());
        }
    }
}

public class AZ_Spear : MonoBehaviour
{
    /// <summary>
    /// An optional receiver and message; when obj.obj is null, only the attacks are triggered.
    /// </summary>
    public ObjectMessageInfo obj;
	public bool punchFloor = false;
	public bool multiple = false;
	public bool makeSpear = true;
	
	void OnTriggerEnter(Collider other)
	{
		// Only colliders tagged Enemy that carry an AZ react; any other hit leaves this object
		// intact.
		if (other.tag == "Enemy")
		{			
			AZ target = other.GetComponent<AZ>();
			
			if (target != null)
			{	
				if(makeSpear)
					target.makeSpear();
				
				if(punchFloor)
					target.punchFloor();
				
				if(obj.obj == null)
				{
					// Without multiple, the trigger is used up on its first valid hit.
					if(!multiple)
						Destroy(gameObject);
					
					return ;
				}
				
				if(obj.delay > 0f)
					StartCoroutine("delayCor");
				else
					sendMess();
			}
		}
	}
	
	IEnumerator delayCor()
	{
		yield return new WaitForSeconds(obj.delay);
		sendMess();
	}
	
	void sendMess()
	{
		obj.obj.SendMessage(obj.message);
		// Destruction waits until the message is sent, so a delayed trigger stays alive through
		// its delay.
		if(!multiple)
			Destroy(gameObject);
	}		
}

public class AnubisAniEvents : MonoBehaviour
{
	public ParticleSystem breathParticles;

	/// <summary>
	/// This method is private and takes no parameters, so it can only be reached by name, for
	/// example through SendMessage.
	/// </summary>
	void Breath()
	{
		breathParticles.Play();
	}
}
//MummyAniEvents.cs
public class MummyAniEvents : MonoBehaviour
{
	/// <summary>
	/// Each method below only toggles the active state of these weapon objects, and both must be
	/// assigned.
	/// </summary>
	public Transform leftWeapon;
	public Transform rightWeapon;
	
	public void activateLeftWeapon()
	{
		leftWeapon.gameObject.SetActive(true);
	}
	
	public void deactivateLeftWeapon()
	{
		leftWeapon.gameObject.SetActive(false);
	}

	public void activateRightWeapon()
	{
		rightWeapon.gameObject.SetActive(true);
	}
	
	public void deactivateRightWeapon()
	{
		rightWeapon.gameObject.SetActive(false);
	}
	
	public void activateBothWeapon()
	{
		rightWeapon.gameObject.SetActive(true);
		leftWeapon.gameObject.SetActive(true);
	}
	
	public void deactivateBothWeapon()
	{
		rightWeapon.gameObject.SetActive(false);
		leftWeapon.gameObject.SetActive(false);
	}
}
