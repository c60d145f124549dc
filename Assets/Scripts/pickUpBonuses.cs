using UnityEngine;

public class pickUpBonuses : MonoBehaviour {
	
	levelManager lvlMng;
	
	void Start() {
		// Looked up once at start; a scene without an object tagged "levelManager" leaves this
		// null and the trigger handler will then throw.
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.CompareTag("bonus")) // Bonuses are having a specific tag
		{
			bonus bns = other.gameObject.GetComponent("bonus") as bonus; // Retrieving Bonus Component
			// Extra lives go through addBonus as well as being registered below, so they are
			// passed to the level manager twice.
			if(bns.bonustype == bonus.bonusName.extraLife)
			{
				lvlMng.addBonus(bns); // If it's an ExtraLife Bonus, we directly add a life
			}
			lvlMng.addAvailableBonus(bns.bonustype); // We activate the new bonus in the LevelManager
			Destroy(other.gameObject); // Destroying pickedup item
		}		
	}
}
