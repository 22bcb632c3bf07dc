/*
 * Caches the Image and optional Outline on its object in Awake and exposes their fill color,
 * border color and border size. Reads return default values and writes are ignored when a
 * component is missing, and the full and empty colors are only exposed.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageItemUI : MonoBehaviour
{
    [SerializeField]
    private Color m_FullColor;
    [SerializeField]
    private Color m_EmptyColor;

    private Image m_Image;
    private Outline m_Outline;

    public Color FullColor => m_FullColor;
    public Color EmptyColor => m_EmptyColor;

    public Color Color
    {
        get => m_Image != null ? m_Image.color : default;
        set { if (m_Image != null) { m_Image.color = value; } }
    }

    public Color BorderColor
    {
        get => m_Outline != null ? m_Outline.effectColor : default;
        set { if (m_Outline != null) { m_Outline.effectColor = value; } }
    }

    public Vector2 BorderSize
    {
        get => m_Outline != null ? m_Outline.effectDistance : default;
        set { if (m_Outline != null) { m_Outline.effectDistance = value; } }
    }

    /// <summary>
    /// Read from the RectTransform on each call. StageUI uses the prefab's value for its layout.
    /// </summary>
    public float Width => this.GetComponent<RectTransform>().rect.width;

    void Awake()
    {
        m_Image = this.GetComponent<Image>();
        m_Outline = this.GetComponent<Outline>();
    }
}
