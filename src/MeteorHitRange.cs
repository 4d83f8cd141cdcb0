using UnityEngine;

/// <summary>
/// Meteor impact zone: damages the player on entry, then deactivates after the first trigger from
/// any collider.
/// </summary>
public class MeteorHitRange : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<SphereCollider>().enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            other.GetComponent<PlayerHull>().getHitMeteor();
            PlayerController.instance.explosion.Explode();
        }

        GetComponent<SphereCollider>().enabled = false;
        gameObject.SetActive(false);
    }
}
