/*
 * Holds a serializable float interval whose setters keep Minimum no greater than Maximum, and
 * samples, interpolates or normalizes values within it.
 */
using UnityEngine;

[System.Serializable]
public class FloatRange
{
    [SerializeField]
    private float m_Minimum;
    public float Minimum
    {
        get { return m_Minimum; }
        set { m_Minimum = Mathf.Min(value, m_Maximum); }
    }

    [SerializeField]
    private float m_Maximum;
    public float Maximum
    {
        get { return m_Maximum; }
        set { m_Maximum = Mathf.Max(m_Minimum, value); }
    }

    public FloatRange()
    {
        this.m_Minimum = float.MinValue;
        this.m_Maximum = float.MaxValue;
    }

    /// <summary>
    /// The default bounds are set first so each setter clamps against the other; FloatRange(5, 2)
    /// keeps Minimum 5, then Maximum becomes Max(5, 2) = 5.
    /// </summary>
    public FloatRange(float Minimum, float Maximum) : this()
    {
        this.Minimum = Minimum;
        this.Maximum = Maximum;
    }

    public float GetRandomValue()
    {
        return Random.Range(m_Minimum, m_Maximum);
    }

    public float GetInverseLerp(float Value)
    {
        return Mathf.Clamp01(Mathf.InverseLerp(m_Minimum, m_Maximum, Value));
    }

    public float GetLerp(float Ratio)
    {
        return Mathf.Lerp(m_Minimum, m_Maximum, Mathf.Clamp01(Ratio));
    }
}
