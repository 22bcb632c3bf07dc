/*
 * Holds a serializable int interval whose setters keep Minimum no greater than Maximum, and draws
 * random values from it.
 */
using UnityEngine;

[System.Serializable]
public class IntegerRange
{
    [SerializeField]
    private int m_Minimum;
    public int Minimum
    {
        get { return m_Minimum; }
        set { m_Minimum = Mathf.Min(value, m_Maximum); }
    }

    [SerializeField]
    private int m_Maximum;
    public int Maximum
    {
        get { return m_Maximum; }
        set { m_Maximum = Mathf.Max(m_Minimum, value); }
    }

    public IntegerRange()
    {
        this.m_Minimum = int.MinValue;
        this.m_Maximum = int.MaxValue;
    }

    public IntegerRange(int Minimum, int Maximum) : this()
    {
        this.Minimum = Minimum;
        this.Maximum = Maximum;
    }

    public int GetRandomValue()
    {
        // Unity's integer Random.Range excludes its upper bound, so adding one lets Maximum itself
        // be drawn.
        return Random.Range(m_Minimum, m_Maximum + 1);
    }
}
