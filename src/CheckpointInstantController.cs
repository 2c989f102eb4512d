/*
 * Places a silhouette posed like the player as an instant checkpoint that survives a level reload,
 * then puts the player back into it after the reload. setCheckpoint is gated by the player and by
 * the done flag. It copies position, rotation, reverse flag and ragdoll pose to the silhouette,
 * then activateSilhuette snapshots interface counters and collected items and marks the object
 * DontDestroyOnLoad. After a load, waitForAllIsLoaded waits for the Player and removes the other
 * inactive controllers. It then restores the player, counters and pose, and replays the recorded
 * activators by their child index under the ActivatorsHolder object. Activator indexes collect in
 * the static globalTriggerToActivate and are merged into this instance's list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Checkpoint instant controller.
/// </summary>
public class CheckpointInstantController : MonoBehaviour {
	public GameObject rootBone;
	public ParticleSystem magicDust;
	public ParticleSystem flare;
	[HideInInspector]
	public bool active = false;
	[HideInInspector]
	public GameObject eraseBtn;

	private RagDoll silhouette;
	private CheckpointInfo info;
	
	/// <summary>
	/// False from placing a checkpoint until checkpointDone finishes about two seconds later,
	/// blocking a second placement.
	/// </summary>
	private bool done = true;
	private bool isReverce;
	private int[] collectedItemIndexes;
	
	private List<int> triggerToActivate;
	/// <summary>
	/// Static so it outlives scene loads; each load clears it and then refills it from the saved
	/// list.
	/// </summary>
	public static List<int> globalTriggerToActivate;

	public static CheckpointInstantController iAm;
	/// <summary>
	/// Cached, but Unity's == reports a destroyed Transform as null, so the getter looks it up
	/// again in a new scene.
	/// </summary>
	private static Transform activaorsHolderObj;

	private void Start()
	{
		silhouette = transform.GetComponent<RagDoll>();
		
		if (info == null)
			info = new CheckpointInfo();
	}

	void OnLevelWasLoaded(int level) { 
		StartCoroutine("waitForAllIsLoaded", level);
	}

	IEnumerator waitForAllIsLoaded(int level)
	{
		// Player may not exist yet right after a load, so the restore waits frame by frame.
		while(Player.obj == null)
			yield return new WaitForEndOfFrame();
		
		globalTriggerToActivate = null;
		if(active)
		{
			GameObject[] objs = GameObject.FindGameObjectsWithTag("Respawn");

			// Destroys every controller tagged "Respawn" that has no placed silhouette, such as
			// the fresh copy in the reloaded scene, keeping the persisted one.
			foreach (GameObject _obj in objs)
			{
				CheckpointInstantController instCont = _obj.GetComponent<CheckpointInstantController>();
				if(instCont != null && !instCont.active)
					Destroy(instCont.gameObject);
			}

			if(eraseBtn == null)
				eraseBtn = OtherBtn.getEraseBtn();
			
			if(collectedItemIndexes!=null)
				CollectedItemInfo.disableCollectedItems(collectedItemIndexes);
			
			Player.obj.reverce = isReverce;
			
			Player.obj.transform.position = transform.position;
			Player.obj.transform.rotation = transform.rotation;
			// The player is made kinematic with its animator off before the silhouette's pose is
			// copied onto its ragdoll.
			Player.obj.rigidbody.isKinematic = true;
			Player.obj.deactivateAnimator();
			
			//set info
			Interface.obj.buttonsCounter.setCount(info.buttonsCount);
			Interface.obj.timer.setTime(info.time);
			if(info.artefactCollected)
				Interface.obj.collectArtefact();
			
			RagDoll doll = Player.obj.GetComponent<RagDoll>();
			doll.setPoseFromDoll(silhouette);
			
			deActivateSilhuette();
			
			
			Debug.Log(triggerToActivate);
			if(triggerToActivate != null)
			{
				globalTriggerToActivate = new List<int>();
				// Copies the saved indexes back into the global list so they carry into the next
				// checkpoint placement.
				globalTriggerToActivate.AddRange(triggerToActivate);
				Debug.Log("count="+triggerToActivate.Count);
				foreach (int _index in triggerToActivate)
				{
					Debug.Log(_index+"=="+activaorsHolder.childCount);
					Debug.Log(_index+"=="+activaorsHolder);
					// Indexes are child positions under the holder; an index past childCount
					// throws instead of returning null.
					Transform _obj = activaorsHolder.GetChild(_index);
					if(_obj != null)
					{
						ObjActivator[] activators = _obj.GetComponents<ObjActivator>();
						foreach(ObjActivator _a in activators)
						{
							_a.TurnOn(Player.obj.collider, true);
						}
					}
				}
			}
		}
	}

	public void addObjToActivate(int _index)
	{
		// Records an activator index once, whatever the number of calls.
		if(globalTriggerToActivate == null)
			globalTriggerToActivate = new List<int>();

		if(!globalTriggerToActivate.Contains(_index))
			globalTriggerToActivate.Add(_index);
	}

	public void setCheckpoint(Checkpoint _ch)
	{
		// A refused placement still resets bonus processing and leaves done untouched.
		if(!Player.obj.isCanPutCheckpoint())
		{
			Bonus.resetBonusProcessing();
			return;
		}

		if(done)
		{
			done = false;
			Player player = Player.obj;
			
			if (!player.isDie)
			{
				
				deActivateSilhuette();
				
				// Detaches to the root because DontDestroyOnLoad in activateSilhuette only keeps
				// root objects.
				transform.SetParent(null, false);
				
				silhouette.transform.position = player.transform.position;
				silhouette.transform.rotation = player.transform.rotation;
				isReverce = player.reverce;
				
				RagDoll playerRagDoll = player.GetComponent<RagDoll>();
				
				// Activation comes before the pose copy because it turns the silhouette's model
				// and bones back on.
				activateSilhuette();
				silhouette.setPoseFromDoll(playerRagDoll);
				
				SoundManager.obj.playAudio("CheckPoint");
				
				DB.setTutorDoneByType(TutorialType.UseCheckpoint);
				DB.obj.getBonusInfo().Checkpoint--;
				DB.obj.saveBonusInfo();				
				DB.obj.getPlayerInfo().checkpointUsed++;

				UberMind.instance.analytics.bonusUsed(BonusType.Checkpoint.ToString(), Application.loadedLevel, Interface.obj.getLevelTime());

				_ch.annihilate();
			}
			
			// Runs even when the player is dead, so done is always restored.
			StartCoroutine("checkpointDone", _ch);
		}
	}
	
	void activateSilhuette()
	{
		active = true;
		putCheckpoint();
		
		collectedItemIndexes = CollectedItemInfo.getCollectedIndexes();
		DontDestroyOnLoad(this.gameObject);
		// Merges without duplicates: a saved list {2, 5} and a global list {5, 7} become {2, 5,
		// 7}.
		if(globalTriggerToActivate!=null)
		{
			List<int> _new = new List<int>();
			if(triggerToActivate != null)
				_new.AddRange(triggerToActivate);

			foreach (int _item in globalTriggerToActivate)
			{
				if(!_new.Contains(_item))
					_new.Add(_item);
			}
			triggerToActivate = _new;
		}
		rootBone.SetActive(true);
		silhouette.model.gameObject.SetActive(true);
		
		magicDust.Play();
		flare.Play();
	}
	
	void Update()
	{
		if(active)
		{
			// Restarts the dust whenever the player is dead and it has stopped.
			if(Player.obj.isDie && magicDust.isStopped)
				magicDust.Play();
			
			if(Interface.obj.started && eraseBtn != null)
					eraseBtn.SetActive(false);
		}
	}
	
	void deActivateSilhuette()
	{
		rootBone.SetActive(false);
		silhouette.model.gameObject.SetActive(false);
		magicDust.Stop();
		flare.Stop();
	}

	void putCheckpoint()
	{
		info.buttonsCount = Interface.obj.getButtonsCount();
		info.time = Interface.obj.getLevelTime();
		info.artefactCollected = Interface.obj.isArtefactCollected();
	}
	
	IEnumerator checkpointDone(Checkpoint _ch)
	{
		// The flare stops at one second; bonus processing and done reset at two seconds.
		yield return new WaitForSeconds(1);
		flare.Stop();
		yield return new WaitForSeconds(1);
		Bonus.resetBonusProcessing();
		done = true;
	}

	#region Singleton
	public static CheckpointInstantController obj
	{
		get
		{
			if (iAm == null)
				iAm = GameObject.FindGameObjectWithTag("Respawn").GetComponent<CheckpointInstantController>();
			return iAm;
		}
	}

	public static Transform activaorsHolder
	{
		get
		{
			if(activaorsHolderObj == null)
				activaorsHolderObj = GameObject.FindGameObjectWithTag("ActivatorsHolder").transform;
			
			return activaorsHolderObj;
		}
	}
	#endregion
}
