/*
 * Wraps the Button on the same object and drives its label, an optional shortcut badge and an
 * optional stock badge. Each setter hides a badge's panel for an out-of-range value and shows it
 * otherwise, and each getter reads the value back from the displayed text. Awake must run before
 * Interactable, Image or Color are used, because it fetches the Button and forwards its clicks to
 * OnClick.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ActionButtonUI : MonoBehaviour
{
    [SerializeField] private TMP_Text m_Text;
    [SerializeField] private Image m_ShortcutPanel;
    [SerializeField] private TMP_Text m_ShortcutText;
    [SerializeField] private Image m_StockPanel;
    [SerializeField] private TMP_Text m_StockText;

    private Button m_Button;

    public delegate void OnClickMethod();
    public event OnClickMethod OnClick;

    public bool Interactable
    {
        get => m_Button.interactable;
        set => m_Button.interactable = value;
    }

    public string Text
    {
        get => m_Text != null ? m_Text.text : string.Empty;
        set
        {
            // Null or whitespace-only input clears the label, and other input is stored trimmed,
            // so "  Eat " is shown as "Eat".
            if (m_Text != null)
                m_Text.text = string.IsNullOrWhiteSpace(value) ? string.Empty : value.Trim();
        }
    }

    public Image Image
    {
        get => m_Button != null ? m_Button.image : null;
        set
        {
            if (m_Button != null)
                m_Button.image = value;
        }
    }
    public Color Color
    {
        get => m_Button != null && m_Button.image != null ? m_Button.image.color : default;
        set
        {
            if (m_Button != null && m_Button.image != null)
                m_Button.image.color = value;
        }
    }
    public float Width => GetComponent<RectTransform>().rect.width;

    public char Shortcut
    {
        // Returns the first character shown, or '\0' when the badge text is empty.
        get => m_ShortcutText != null ? m_ShortcutText.text.FirstOrDefault() : default;
        set
        {
            if (m_ShortcutText != null)
            {
                // Characters below 32, '\0' included, hide the badge and clear its text, while
                // space and above show as one character.
                if (value >= 32)
                {
                    if (m_ShortcutPanel != null) m_ShortcutPanel.gameObject.SetActive(true);
                    m_ShortcutText.text = $"{value}";
                }
                else
                {
                    if (m_ShortcutPanel != null) m_ShortcutPanel.gameObject.SetActive(false);
                    m_ShortcutText.text = string.Empty;
                }
            }
        }
    }

    public int Stock
    {
        // A hidden badge has empty text, which fails to parse, so both a hidden badge and a shown
        // 0 read back as 0.
        get => m_StockText != null && int.TryParse(m_StockText.text, out int stock) ? stock : 0;
        set
        {
            // Zero and positive counts are shown, and any negative value such as -1 turns the
            // stock display off.
            if (value >= 0)
            {
                if (m_StockPanel != null) m_StockPanel.gameObject.SetActive(true);
                if (m_StockText != null) m_StockText.text = value.ToString();
            }
            else
            {
                if (m_StockPanel != null) m_StockPanel.gameObject.SetActive(false);
                if (m_StockText != null) m_StockText.text = string.Empty;
            }
        }
    }

    private void Awake()
    {
        m_Button = GetComponent<Button>();
        if (m_ShortcutPanel != null) m_ShortcutPanel.gameObject.SetActive(false);
        m_ShortcutText.text = string.Empty;

        // Subscribers are checked at click time, so OnClick can be subscribed or cleared after
        // Awake.
        m_Button.onClick.AddListener(() =>
        {
            if (OnClick != null)
                OnClick();
        });
    }
}
