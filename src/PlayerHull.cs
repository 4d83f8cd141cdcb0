/*
 * Tracks hull health, which regains 1% of max health every half second. Falls, an empty tank and
 * meteors deal damage. At zero, an insured player is teleported back with full health; otherwise
 * the game ends.
 */
using UnityEngine;

public class PlayerHull : MonoBehaviour {

	[SerializeField]
	public const float FALL_DAMAGE_THRESHOLD = 15f;

	[SerializeField]
	public const float FALL_DAMAGE = 1.3f;

	public int health = 100;
	public int maxHealth = 100;
	public int healthRestore = 1;
	private float nextHit;

	private Rigidbody body;
	private float lastVelocity = 0f;

	void Start () {
		InvokeRepeating ("Restore", 0f, 0.5f);
		body = GetComponent<Rigidbody> ();
	}
	
	void Update () {
		if (health < 0) {
			Die ();
		}else if (health > maxHealth) {
			health = maxHealth;
		}

		FallDamage ();

		healthRestore = Mathf.RoundToInt (maxHealth * 0.01f);
	}

	void FallDamage(){
		// A drop in vertical speed of more than 15 counts as a landing: from 20 to 0 with max
		// health 100, it deals 1.3 × 1 × 20 + 15 = 41.
		if (lastVelocity > (Mathf.Abs(body.velocity.y) + FALL_DAMAGE_THRESHOLD)) {
			getHit (Mathf.RoundToInt (FALL_DAMAGE * (maxHealth / 100f) * lastVelocity + FALL_DAMAGE_THRESHOLD));
		}
		lastVelocity = Mathf.Abs (body.velocity.y);
	}

	void Restore(){
		if (health < maxHealth) {
			health += healthRestore;
		}
	}

	public void Die(){
		if (PlayerController.instance.inventory.hasInsurance ()) {
			PlayerController.instance.sound.PlaySound ("Teleport");
			transform.position = new Vector3 (1.6f, 1f, 0f);
			health = maxHealth;
		} else {
			health = 0;
			GameController.instance.GameOver ();
		}
	}

	public void NoFuel(){
		if (nextHit <= Time.time) {
			getHit (Mathf.RoundToInt(maxHealth*0.07f));
			nextHit = Time.time + 1f;
		}
	}

	public void getHitMeteor(){
		// This is integer division, so max health 100 gives 33.
		getHit (Mathf.RoundToInt (maxHealth / 3));
	}

	public void getHit(int damage){
		PlayerController.instance.sound.PlaySound ("Death");
		health -= damage;
		if (health <= 0) {
			Die ();
		}
	}
}
