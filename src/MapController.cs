/*
 * Builds the level map: it reveals level points up to the player's progress, puts the player's pin
 * there, then waits for the friend list and drops coloured pins for friends. The Start coroutine
 * polls the social user list every half second and places friends once, the first time the list is
 * non-empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapController : MonoBehaviour {

	public GameObject[] levelPoints;

	public MapMark myPin;
	public MapMark friendPin;

	public Color desertColor;
	public Color pyramidColor;
	public Color factoryColor;
	
	/// <summary>
	/// Set once friends have been placed, which ends the polling loop.
	/// </summary>
	bool done = false;
	
	void Start () {
		int levelsCompleted = DB.obj.getPlayerInfo().levelCompleted;
		// Points 0 to levelsCompleted are shown. With 10 points and 3 levels completed, points 0
		// to 3 appear and the pin sits on 3; with 12 completed all 10 appear and the pin ends on
		// the last point.
		for(int i = 0; i < levelsCompleted+1; i++){
			if(i < levelPoints.Length){
				levelPoints[i].SetActive(true);
				if(i == levelsCompleted){
					myPin.setPosition(levelPoints[i].transform);
				}

			}else{
				myPin.setPosition(levelPoints[levelPoints.Length-1].transform);
			}
		} 

		StartCoroutine("waitForFriends");
	}

	void setFriendsOnMap(){
		List<SocialUser> friends = UberMind.instance.social.socialUsers;
		List<int> takenLevels = new List<int>();

		//Level borders
		int borderDesert = GlobalVariables.desertLevelCount-1;
		// With 10 desert, 10 pyramid, 5 ship and 10 factory levels, the borders are 9, 19 and 34.
		// Ship levels fall below the factory border and so take the factory colour.
		int borderPiramid = GlobalVariables.desertLevelCount + GlobalVariables.pyramidLevelCount-1;
		int borderFactory = GlobalVariables.desertLevelCount + GlobalVariables.pyramidLevelCount +GlobalVariables.shipLevelCount + GlobalVariables.factoryLevelCount-1;

		int desCount = 0; //No more then 3 friends  on level
		int pyrCount = 0; //No more then 3 friends  on level
		int facCount = 0; //No more then 3 friends  on level

		int maxFrCount = 3;

		// The player's own level is taken first, so a friend on the same level gets no pin.
		takenLevels.Add(DB.obj.getPlayerInfo().levelCompleted);

		for(int i=0; i < friends.Count; i++){
			if(!takenLevels.Contains(friends[i].progress)){
				int curLevel = friends[i].progress;

				// Progress past the last level is counted as the last level, so those friends
				// compete for one factory slot.
				if(curLevel > borderFactory)	curLevel = borderFactory;

				// Each level holds at most one friend pin, and each region takes at most
				// maxFrCount pins; a negative level matches no region and gets no pin.
				takenLevels.Add(curLevel);
				
				if(curLevel >= 0 && curLevel <= borderDesert && desCount < maxFrCount){
					desCount ++;
					setFriend(friends[i], desertColor);
				}
				if(curLevel > borderDesert && curLevel <= borderPiramid && pyrCount < maxFrCount){
					pyrCount ++;
					setFriend(friends[i], pyramidColor);
				}
				if(curLevel > borderPiramid && curLevel <= borderFactory && facCount < maxFrCount){
					facCount ++;
					setFriend(friends[i], factoryColor);
				}
			}
		}
	}

	void setFriend(SocialUser _socUser, Color _col){
		int curLevel = _socUser.progress;
		// The friend's raw progress is clamped to the last point so the array index stays in
		// range.
		if(curLevel > levelPoints.Length-1){
			curLevel = levelPoints.Length-1;
		}

		// A copy of the template pin is made for each friend, and the template itself stays as it
		// is.
		GameObject newPin = Instantiate(friendPin.gameObject) as GameObject;
		MapMark pin = newPin.GetComponent<MapMark>();
		pin.setPosition(levelPoints[curLevel].transform);
		pin.setSocUser(_socUser);
		pin.setColor(_col);
	}

	IEnumerator waitForFriends(){
		while(!done){
			yield return new WaitForSeconds(0.5f);
			if(UberMind.instance.social.socialUsers.Count > 0){
				done = true;
				Debug.Log("FRIENDS LOADED="+UberMind.instance.social.socialUsers.Count);
				setFriendsOnMap();
			}
		}
	}
}
