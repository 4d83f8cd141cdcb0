/*
 * Now and then turns on a random disaster object from the array and turns it off again
 * disasterDuration seconds later.
 */
using UnityEngine;

public class Disasters : MonoBehaviour
{
    public int disasterDelay, disasterDuration, curDisaster = -1;
    public GameObject[] disasters;
    public float nextDisasterTime;
    public GameObject meteorHitRange;

    // Start is called before the first frame update
    void Start()
    {
        nextDisasterTime = NextDisasterTime();
    }

    // Update is called once per frame
    void Update()
    {
        if (nextDisasterTime <= Time.time)
        {
            // curDisaster still holds the previous disaster here; the starting −1 skips this.
            if (curDisaster == 0 && SteamManager.Initialized)
            {
                SteamController.instance.achievements.MeteorPassed();
            }
            curDisaster = Random.Range(0, disasters.Length);
            disasters[curDisaster].SetActive(true);
            Invoke("StopDisaster", disasterDuration);
            nextDisasterTime = NextDisasterTime();
        }
    }

    float NextDisasterTime()
    {
        // E.g. at Time.time 100, duration 10 and delay 60 give 110 to 160, so a disaster ends
        // before the next begins.
        return Random.Range(Time.time + disasterDuration, Time.time + disasterDelay);
    }

    void StopDisaster()
    {
        disasters[curDisaster].SetActive(false);
    }
}
