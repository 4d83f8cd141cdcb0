// Stand-in for SmoothFollow from Unity's Standard Assets (UnityStandardAssets.Utility): while
// enabled it moves its object, damped, toward a point height above the target and distance back
// from it along z.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class SmoothFollow : MonoBehaviour
    {
        public Transform target;
        public float distance = 10, height = 5, damping = 2;

        void LateUpdate()
        {
            if (!target) return;
            Vector3 goal = target.position + new Vector3(0, height, -distance);
            transform.position = Vector3.Lerp(transform.position, goal, damping * Time.deltaTime);
        }
    }
}
