/*
 * Keeps an ordered list of checkpoint trigger objects, chooses which one the player should respawn
 * at, and plays a particle trail to it. Each CheckpointObj registers itself through addToStack or
 * leaves through removeFromStack. activateCheckpoint picks an index with findClosestCheckpoint and
 * stores it in activeIndex. It then starts moveParticlesToCheckpoint, which reads activeIndex
 * again in every phase. canPut is cleared while that animation runs and is set back only if it
 * finishes with the player alive; isCanPutCheckpoint combines canPut with activeIndex. The
 * singleton accessor finds the object tagged "Respawn".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CheckpointController : MonoBehaviour
{
	/// <summary>
	/// List order is checkpoint order: findClosestCheckpoint treats index i + 1 as the checkpoint
	/// after i.
	/// </summary>
	public List<CheckpointObj> checkpoints;
	public CheckpointParticles particles;
	private string prefixName = "Checkpoint_";
	/// <summary>
	/// -1 means no checkpoint has been chosen yet, so the first isCanPutCheckpoint call cannot
	/// match it.
	/// </summary>
	private int activeIndex = -1;
	public static CheckpointController iAm;
	/// <summary>
	/// False from the start of the particle animation until it completes with the player still
	/// alive.
	/// </summary>
	private bool canPut = true;

	void Awake()
	{
		// Moves the controller to the scene root; addToStack then parents every registered
		// checkpoint under it.
		transform.SetParent(null);
	}

	public void addToStack(CheckpointObj ch)
	{
		// The list is created lazily because registration can arrive before any inspector list
		// exists; a checkpoint already in the list is ignored.
		createList();
		if (!checkpoints.Contains(ch))
		{
			checkpoints.Add(ch);
			ch.transform.SetParent(transform);
		}
	}

	public void removeFromStack(CheckpointObj ch)
	{
		createList();
		if (checkpoints.Contains(ch))
			checkpoints.Remove(ch);

		// Renames the remaining checkpoints to match their new indexes: removing Checkpoint_1 from
		// three checkpoints turns the old Checkpoint_2 into Checkpoint_1.
		for (int i = 0; i < checkpoints.Count; i++)
		{
			checkpoints[i].gameObject.name = prefixName + i;
		}
	}

	public Vector3 getPointByIndex(int _index)
	{
		// Marks the checkpoint at that index as both active and visited; an index outside the list
		// throws.
		activeIndex = _index;
		checkpoints[activeIndex].activate();
		return checkpoints[activeIndex].getSpawnPoint();
	}


	public void activateCheckpoint(Checkpoint ch)
	{
		activeIndex = findClosestCheckpoint();

		// A checkpoint that is already visited is handled at once; otherwise the Checkpoint is
		// queued on it, so its trigger later calls weAreHere with needPutCheckpoint set.
		if (checkpoints[activeIndex].isVisited())
			putCheckpoint(ch, checkpoints[activeIndex]);
		else
			checkpoints[activeIndex].activateAfterVisit(ch);

		StartCoroutine("moveParticlesToCheckpoint", ch);
	}

	private IEnumerator moveParticlesToCheckpoint(Checkpoint ch)
	{
		canPut = false;

		particles.Reset();

		RectTransform rect = ch.GetComponent<RectTransform>();
		Vector3 screenPoint = rect.anchoredPosition;
		// Treats anchoredPosition as an offset down from the top edge: y = -100 on a
		// 1080-pixel-high screen gives screen y 980.
		screenPoint.y = Screen.height + screenPoint.y;

		Ray ray = Camera2D.obj.main.ScreenPointToRay(screenPoint);
		// The plane passes through the player with an x-facing normal, so the ray lands at the
		// player's depth. If the ray misses, the trail starts 2 units above the player.
		Plane plane = new Plane(Vector3.right, Player.obj.transform.position);
		Vector3 point = Player.obj.transform.position + Vector3.up * 2f;
		Vector3 endPoint = point;



		float rayDistance;
		if (plane.Raycast(ray, out rayDistance))
		{
			point = ray.GetPoint(rayDistance);
		}

		float duration = .5f;
		float startTime = Time.time;

		particles.transform.position = point;

		particles.PlayTrail();

		// The first phase eases from the UI point to above the player, and the second phase eases
		// from there to the chosen checkpoint.
		while(Time.time < startTime + duration)
		{
			float delta = Ani.QuadEaseInOut(Time.time - startTime, 0f, 1f, duration);
			particles.transform.position = Vector3.Lerp(point, Player.obj.transform.position + Vector3.up * 2f, delta);

			yield return new WaitForEndOfFrame();
		}
		particles.transform.position = Player.obj.transform.position + Vector3.up * 2f;


		startTime = Time.time;
		point = particles.transform.position;
		while(Time.time < startTime + duration)
		{
			float delta = Ani.QuadEaseInOut(Time.time - startTime, 0f, 1f, duration);
			particles.transform.position = Vector3.Lerp(point, checkpoints[activeIndex].transform.position, delta);
			yield return new WaitForEndOfFrame();
		}
		particles.transform.position = checkpoints[activeIndex].transform.position;

		// Holds the particles at the checkpoint until it is visited. If the player dies first, the
		// coroutine ends here and canPut stays false.
		while(!checkpoints[activeIndex].isVisited() && !Player.obj.isDie)
		{
			yield return new WaitForEndOfFrame();
		}

		if(!Player.obj.isDie)
		{
			duration = .3f;
			startTime = Time.time;
			point = particles.transform.position;
			endPoint = point + Vector3.up * 3f;
			// The final two legs pin x to -1, rising 3 units and then dropping onto the
			// checkpoint's ground spawn point.
			endPoint.x = -1f;
			while(Time.time < startTime + duration)
			{
				float delta = Ani.CircEaseOut(Time.time - startTime, 0f, 1f, duration);
				particles.transform.position = Vector3.Lerp(point, endPoint, delta);
				yield return new WaitForEndOfFrame();
			}
			
			endPoint = checkpoints[activeIndex].getSpawnPoint();
			endPoint.x = -1f;
			startTime = Time.time;
			point = particles.transform.position;
			while(Time.time < startTime + duration)
			{
				float delta = Ani.CircEaseIn(Time.time - startTime, 0f, 1f, duration);
				particles.transform.position = Vector3.Lerp(point, endPoint, delta);
				yield return new WaitForEndOfFrame();
			}

			particles.transform.position = endPoint;
			particles.PlayPuff();

			canPut = true;
		}
	}

	private void putCheckpoint(Checkpoint _chp, CheckpointObj _chObj)
	{
	}

	/// <summary>
	/// Compares by reference and returns -1 when the checkpoint is not in the list.
	/// </summary>
	private int getIndexByCheckpoint(CheckpointObj _chp)
	{
		for (int i = 0; i < checkpoints.Count; i++)
		{
			if(checkpoints[i] == _chp)
				return i;
		}

		return -1;
	}

	public void weAreHere(CheckpointObj _chp, bool needPutCheckpoint = false)
	{
		if(needPutCheckpoint)
			putCheckpoint(_chp.getChpInterface(), _chp);
	}

	/// <summary>
	/// Finds the last visited index. If none is visited it returns 0, and if the last one is
	/// visited it returns that one. If the last visited one is active it returns the next one;
	/// otherwise it returns whichever of it and the next one has a spawn point nearer the player.
	/// Example: with four checkpoints, 0 and 1 visited, 1 not active, and the player 3 units from
	/// 1's spawn and 5 from 2's, it returns 1.
	/// </summary>
	public int findClosestCheckpoint()
	{
		int visitedIndex = -1;
		for (int i = 0; i < checkpoints.Count; i++)
		{
			if(checkpoints[i].isVisited())
				visitedIndex = i;
		}

		if (visitedIndex < 0)
			return 0;

		if (visitedIndex == checkpoints.Count - 1)
			return visitedIndex;

		if (checkpoints[visitedIndex].isActive())
			return visitedIndex + 1;

		Vector3 playerPos = Player.obj.transform.position;

		float dist_visited = Vector3.Distance(playerPos, checkpoints[visitedIndex].getSpawnPoint());
		float dist_next = Vector3.Distance(playerPos, checkpoints[visitedIndex + 1].getSpawnPoint());


		if (dist_visited < dist_next)
		{
			return visitedIndex;
		}
		else
			return visitedIndex + 1;
	}


	public bool isCanPutCheckpoint()
	{
		int closestIndex = findClosestCheckpoint();
		
		// True only when the best checkpoint differs from the active one and no particle animation
		// is running.
		if (closestIndex != activeIndex && canPut)
			return true;
		return false;
	}

	void createList()
	{
		if (checkpoints == null)
			checkpoints = new List<CheckpointObj>();
	}

	public GameObject createCheckpointAtPos(Vector3 pos)
	{
		GameObject newCh = new GameObject();
		newCh.transform.position = pos;
		newCh.isStatic = true;
		// CheckpointObj requires a BoxCollider, so adding it also adds the collider that the next
		// lines make a trigger. The name uses the current count, but the object is not added to
		// the list here.
		newCh.AddComponent<CheckpointObj>();
		newCh.name = prefixName + checkpoints.Count;
		newCh.collider.isTrigger = true;
		return newCh;
	}


	#region Singleton
	public static CheckpointController obj
	{
		get
		{
			// Looks the controller up once by tag and caches it in iAm.
			if (iAm == null)
				iAm = GameObject.FindGameObjectWithTag("Respawn").GetComponent<CheckpointController>();
			return iAm;
		}
	}
	#endregion
}
