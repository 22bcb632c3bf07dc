/*
 * Keeps the action panel's buttons in step with the PlayerController singleton's actions, with
 * button i showing action i. When the class data changes, the panel is resized and each button is
 * relabelled and given a new click handler. On every move, each button's stock and enabled state
 * are refreshed. Start draws once and then subscribes to both events.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerActionUI : MonoBehaviour
{
    [SerializeField] private ActionPanelUI m_ActionPanel;

    /// <summary>
    /// Remembers the handler attached to each button so it can be detached when the class changes.
    /// </summary>
    private Dictionary<ActionButtonUI, ActionButtonUI.OnClickMethod> m_ClickHandlers;

    private void Player_OnClassDataChanged(PlayerClassData classData)
    {
        m_ActionPanel.ButtonCount = PlayerController.Instance.ActionCount;

        int buttonIndex = -1;
        foreach (ActionButtonUI button in m_ActionPanel.Buttons)
        {
            PlayerController.KnownAction action = PlayerController.Instance.GetAction(++buttonIndex);
            PlayerActionData actionData = action.Data;

            button.Text = actionData.ButtonText;
            button.Shortcut = actionData.Shortcut;
            // The previous class's handler is removed first, so a click runs only the current
            // action.
            if (m_ClickHandlers.TryGetValue(button, out ActionButtonUI.OnClickMethod handler))
                button.OnClick -= handler;
            // The action variable is declared inside the loop, so each handler captures its own
            // action.
            handler = () => PlayerController.Instance.DoAction(action);
            button.OnClick += handler;
            m_ClickHandlers[button] = handler;
        }
        // Refreshes stock and enabled states right away; the move arguments are not read.
        Player_OnMove(0.0f, 0.0f, Vector3.zero);
    }

    private void Player_OnMove(float traveledDistance, float traveledHeight, Vector3 caveMotion)
    {
        PlayerController player = PlayerController.Instance;
        float caveAngle = CaveController.Instance.CurrentSlopeAngle;
        bool playerEats = player.IsEating;

        int buttonIndex = -1;
        foreach (ActionButtonUI button in m_ActionPanel.Buttons)
        {
            PlayerController.KnownAction action = PlayerController.Instance.GetAction(++buttonIndex);
            PlayerActionData actionData = action.Data;

            button.Stock = action.RemainingStock;
            // A button is usable only while the player is not eating, the action is available, and
            // the cave slope lies within the action's range, bounds included. A 30° slope enables
            // a 20–45 action but not a 35–60 one.
            button.Interactable = !playerEats && action.IsAvailable &&
                caveAngle >= actionData.MinSlope && caveAngle <= actionData.MaxSlope;
        }
    }

    private void Awake()
    {
        m_ClickHandlers = new Dictionary<ActionButtonUI, ActionButtonUI.OnClickMethod>();
    }

    private void Start()
    {
        Player_OnClassDataChanged(PlayerController.Instance.CurrentClassData);
        PlayerController.Instance.OnClassDataChanged += Player_OnClassDataChanged;
        PlayerController.Instance.OnMove += Player_OnMove;
    }
}
