/*
 * Keeps a row of copies of one ActionButtonUI prefab under this object and resizes its
 * RectTransform to fit them. Setting ButtonCount is the only way buttons are created or removed
 * here, and OnResize then reports the new count and width.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ActionPanelUI : MonoBehaviour
{
    [SerializeField] private ActionButtonUI m_ActionButtonPrefab;
    [SerializeField] private float m_ButtonSpacing;
    [SerializeField] private float m_HorizontalMargin;

    private List<ActionButtonUI> m_ActionButtons;

    public int ButtonCount
    {
        get => m_ActionButtons.Count;
        set
        {
            // Counts below 1 are ignored, so this setter never empties the panel.
            if (value < 1)
                return;

            if (value == m_ActionButtons.Count)
                return;

            if (m_ActionButtonPrefab == null || m_ActionButtonPrefab.gameObject == null)
                return;

            float buttonWidth = m_ActionButtonPrefab.Width;

            // Surplus buttons are destroyed from the end, so lower indices keep their buttons.
            while (m_ActionButtons.Count > value)
            {
                Destroy(m_ActionButtons[m_ActionButtons.Count - 1].gameObject);
                m_ActionButtons.RemoveAt(m_ActionButtons.Count - 1);
            }

            while (m_ActionButtons.Count < value)
            {
                var button = Instantiate(m_ActionButtonPrefab.gameObject);
                button.transform.SetParent(transform, false);
                m_ActionButtons.Add(button.GetComponent<ActionButtonUI>());
            }

            // Width covers the buttons, the gaps between them and one margin: 3 buttons of 100
            // with spacing 10 and margin 20 give 300 + 20 + 20 = 340.
            Width = m_ActionButtons.Count * buttonWidth + (m_ActionButtons.Count - 1) * m_ButtonSpacing + m_HorizontalMargin;
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Width);

            if (OnResize != null)
                OnResize(m_ActionButtons.Count, Width);
        }
    }

    public ActionButtonUI GetButton(int index)
    {
        if (index < 0 || index >= m_ActionButtons.Count)
            return null;
        return m_ActionButtons[index];
    }

    public IEnumerable<ActionButtonUI> Buttons => m_ActionButtons;

    public float Width { get; private set; }

    public delegate void OnResizeMethod(int buttonCount, float newWidth);
    public event OnResizeMethod OnResize;

    private void Awake()
    {
        m_ActionButtons = new List<ActionButtonUI>();
        Width = 0;
    }

    private void Start()
    {

    }
}
