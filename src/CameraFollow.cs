/*
 * Eases the camera each frame until the target sits at the viewport centre: delta is the target's
 * offset from the view centre at its own depth, and SmoothDamp closes that gap over about
 * dampTime.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public Transform target;
	public float dampTime = 0.15f;

	private Camera cam;
	private Vector3 velocity = Vector3.zero;

	// Use this for initialization
	void Start()
	{
		cam = GetComponent<Camera>();
	}

	// Update is called once per frame
	void Update () {
		if (target)
		{
			Vector3 point = cam.WorldToViewportPoint(target.position);
			Vector3 delta = target.position - cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, point.z));
			Vector3 destination = transform.position + delta;
			transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
		}
	}
}
