/*
 * Makes a light flicker: each frame, with probability frequency, the target intensity jumps up or
 * down by vibrance times the starting intensity, and the light eases toward it over about 0.1 s.
 */
using UnityEngine;

public sealed class LampLight : MonoBehaviour
{
    public Light targetLight;
    public float frequency = 0.1f;
    public float vibrance = 0.45f;

    float normalIntensity_ = 0.0f;
    float currentVelocity_ = 0.0f;

    void Awake()
    {
        if (targetLight == null)
            targetLight = GetComponentInChildren<Light>();

        normalIntensity_ = targetLight.intensity;
    }

    void Update()
    {
        float targetIntensity = normalIntensity_;

        if (Random.value <= frequency)
            targetIntensity += normalIntensity_ * vibrance * Mathf.Sign(Random.Range(-1.0f, 1.0f));

        targetLight.intensity = Mathf.SmoothDamp(targetLight.intensity, targetIntensity, ref currentVelocity_, 0.1f);
    }
}
