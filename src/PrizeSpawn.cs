/*
 * Picks which prize prefab to spawn when the level starts and instantiates it at a random spawn
 * point. It hooks prizeCallback, so prizeCollected turns true on collection. Scenes 1, 2 and 3
 * give fixed prizes while the completed-level count is 0, 1 or 2 respectively. Otherwise, a level
 * whose prize is uncollected uses its stored prize, or a random one when the stored name is none.
 */
using UnityEngine;

public class PrizeSpawn : MonoBehaviour {
	public Transform[] spawnPoints;
	[HideInInspector]
	public bool prizeCollected;
	
	private GameObject prize;
	
	void Start () {
		string prizeName = "none";
		if(Application.loadedLevel == 1 && DB.getLevelCompletedCount() == 0){
			prizeName = "SlowMoPrize";
		}else if(Application.loadedLevel == 2  && DB.getLevelCompletedCount() == 1){
			prizeName = "CrystalPrize";
		}else if(Application.loadedLevel == 3  && DB.getLevelCompletedCount() == 2){
			prizeName = "LifePrize";
		}else if(!DB.obj.isPrizeCollectedForLevel(Application.loadedLevel)){
			prizeName = DB.obj.getPrizeForLevel(Application.loadedLevel);
			if(prizeName == "none"){
				prizeName = getRandomPrizeName();
			}
		}

		if(prizeName != "none"){
			prize = Resources.Load("Prizes/" + prizeName) as GameObject;
			if(prize != null){
				Transform _spawner = spawnPoints[Random.Range(0,spawnPoints.Length)];
				GameObject pr = Instantiate(prize,_spawner.position,prize.transform.rotation) as GameObject;
				Prize _pr = pr.transform.GetChild(0).GetComponent<Prize>();
				_pr.setCallback(prizeCallback);
			}
		}
	}

	private string getRandomPrizeName(){
		string name = "SimplePrize";
		float chance = Random.Range(0f, 1f);
		
		// About 5% of draws give MediumPrize; the rest give SimplePrize.
		if(chance > 0.95f){
			name = "MediumPrize";
		}
		return name;
	}

	public Prize getPrize(){
		return prize.transform.GetChild(0).GetComponent<Prize>();
	}

	public void prizeCallback(){
		prizeCollected = true;
	}
}
