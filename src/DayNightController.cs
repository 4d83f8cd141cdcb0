/*
 * Turns the sun through a full circle each day and fades its light at dawn and dusk. A day
 * survived is counted each time the day fraction wraps past 1 while a Player-tagged object exists.
 */
using UnityEngine;

public class DayNightController : MonoBehaviour
{
    public Light sun;
    [Range(0.0f, 1.0f)]
    public float currentTimeOfDay;
    private float sunInitialIntensity;

    public float secondsInFullDay = 120f;

    [HideInInspector]
    public float timeMultiplier = 1;


    void Start()
    {
        sunInitialIntensity = sun.intensity;
    }

    void Update()
    {
        UpdateSun();

        // With 120 seconds a day and multiplier 1, each second adds 1/120; on wrapping, any
        // overshoot is dropped.
        currentTimeOfDay += (Time.deltaTime / secondsInFullDay) * timeMultiplier;

        if (currentTimeOfDay >= 1)
        {
            currentTimeOfDay = 0;
            AnotherDay();
        }
    }

    public void AnotherDay()
    {
        if (GameObject.FindWithTag("Player") != null)
        {
            PlayerController.instance.daysSurvive++;
        }
    }

    void UpdateSun()
    {
        // The angle is t·360 − 90, so t 0.25 gives 0 and t 0.5 gives 90.
        sun.transform.localRotation = Quaternion.Euler((currentTimeOfDay * 360f) - 90, 170, 0);

        float intensityMultiplier = 1;
        // Dark outside 0.23–0.75, ramped over 0.02 at each end; e.g. t 0.24 gives (0.01)·50 = 0.5.
        if (currentTimeOfDay <= 0.23f || currentTimeOfDay >= 0.75f)
        {
            intensityMultiplier = 0;
        }
        else if (currentTimeOfDay <= 0.25f)
        {
            intensityMultiplier = Mathf.Clamp01((currentTimeOfDay - 0.23f) * (1 / 0.02f));
        }
        else if (currentTimeOfDay >= 0.73f)
        {
            intensityMultiplier = Mathf.Clamp01(1 - ((currentTimeOfDay - 0.73f) * (1 / 0.02f)));
        }

        sun.intensity = sunInitialIntensity * intensityMultiplier;
    }
}
