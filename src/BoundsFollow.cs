/*
 * Every physics step copies the target's y onto this object, leaving its x and z.
 */
using UnityEngine;

public class BoundsFollow : MonoBehaviour
{
    public Transform target;

    void FixedUpdate()
    {
        if (target)
        {
            transform.position = new Vector3(transform.position.x, target.position.y, transform.position.z);
        }
    }
}
