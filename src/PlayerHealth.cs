using UnityEngine;

/// <summary>
/// Health and icon tracking for a player, counting one lost point per projectile hit.
/// </summary>
public class PlayerHealth : MonoBehaviour {

	public int Lives;

	public int TotalHealth;
	public int CurrentHealth;
	public bool died;

	//manually assign to player object
	public GameObject Health3;
	public GameObject Health2;
	public GameObject Health1;

	public bool CanRespawn = true;

	// Use this for initialization
	void Start () {
		CurrentHealth = TotalHealth;
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	//reset health (called from the player)
	public void ResetHealth() {
		CurrentHealth = TotalHealth;
		died = false;
	}

	void OnCollisionEnter2D(Collision2D col) {


		if (col.gameObject.CompareTag ("Projectile")) {

			LooseHealth();
		}
	}


	//	If the player is in Health 3
	//		Turn of Health 3
	//	Do this for all health packs. 
	void LooseHealth() {

		// died is set only by a hit arriving when health is already 0, one hit after the last icon
		// goes.
		if(CurrentHealth > 0) {

			if(CurrentHealth == 3) {
				Health3.SetActive (false);
			}
			if(CurrentHealth == 2) {
				Health2.SetActive (false);
			}
			if(CurrentHealth == 1) {
				Health1.SetActive (false);
			}

			CurrentHealth--;
		} else {

			died = true;
		}
	}
}
