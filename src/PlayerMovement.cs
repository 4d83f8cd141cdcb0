using UnityEngine;

public class PlayerMovement : MonoBehaviour {

	public float speed = 3f;
	public float thrust = 20f;

	private Rigidbody body;

	void Start () {
		body = GetComponent<Rigidbody> ();
	}

	/// <summary>
	/// "Horizontal" sets the sideways speed; "Vertical" above 0 thrusts up, and below 0 does
	/// nothing, since gravity brings the ship down.
	/// </summary>
	void FixedUpdate () {
		Vector3 velocity = body.velocity;
		velocity.x = Input.GetAxis ("Horizontal") * speed;
		if (Input.GetAxis ("Vertical") > 0f) {
			velocity.y += Input.GetAxis ("Vertical") * thrust * Time.deltaTime;
		}
		body.velocity = velocity;
	}
}
