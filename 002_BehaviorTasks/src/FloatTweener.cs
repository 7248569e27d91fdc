using UnityEngine;

/// <summary>
/// A float that moves linearly to a target over a duration; behaviour tasks find it by name.
/// </summary>
public sealed class FloatTweener : MonoBehaviour
{
    // -- object name -
    public string name;

    public float value = 0f;
    public float dstValue = 0f;
    public float duration = 0f;

    float srcValue_ = 0f;
    float elapsed_ = 0f;

    public bool IsTweening { get { return elapsed_ < duration; } }

    /// <summary>
    /// Starts from the current value; a duration of zero or less sets the target at once.
    /// </summary>
    public void StartTween(float dst, float duration)
    {
        srcValue_ = value;
        dstValue = dst;
        this.duration = duration;
        elapsed_ = 0f;
        _Apply();
    }

    void Update()
    {
        if (!IsTweening)
            return;

        elapsed_ += Time.deltaTime;
        _Apply();
    }

    void _Apply()
    {
        value = IsTweening ? Mathf.Lerp(srcValue_, dstValue, elapsed_ / duration) : dstValue;
    }
}
