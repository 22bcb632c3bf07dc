/*
 * Shows a panel only while the player reports the configured action as active, starting hidden and
 * following each state change for that action.
 */
using UnityEngine;

public class ActionOnOffPanelUI : MonoBehaviour
{
    [SerializeField] private PlayerController.Action m_Action;
    [SerializeField] private RectTransform m_Panel;

    private void Awake()
    {
        m_Panel.gameObject.SetActive(false);
    }

    private void Start()
    {
        PlayerController.Instance.OnActionStateChanged += (action, state) =>
        {
            if (action.Equals(m_Action))
            {
                m_Panel.gameObject.SetActive(state);
            }
        };
    }
}
