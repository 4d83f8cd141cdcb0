using UnityEngine;

/// <summary>
/// Meteor impact zone: damages the player on entry, then deactivates after the first trigger from
/// any collider.
/// </summary>
public class MeteorHitRange : MonoBehaviour
{
    // OnTriggerEnter switches the collider off, so each activation switches it back on.
    void OnEnable()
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
