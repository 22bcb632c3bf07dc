using UnityEngine;

/// <summary>
/// Keeps the action panel in sync with the player's actions: labels and click handlers on class
/// change, stock and availability on every move.
/// </summary>
public class PlayerActionUI : MonoBehaviour
{
    [SerializeField] private ActionPanelUI m_ActionPanel;

    private void Player_OnClassDataChanged(PlayerClassData classData)
    {
        // Sets the button count first, so the buttons map one-to-one to action indices
        // 0..ActionCount-1.
        m_ActionPanel.ButtonCount = PlayerController.Instance.ActionCount;

        int buttonIndex = -1;
        foreach (ActionButtonUI button in m_ActionPanel.Buttons)
        {
            PlayerController.KnownAction action = PlayerController.Instance.GetAction(++buttonIndex);
            PlayerActionData actionData = action.Data;

            button.Text = actionData.ButtonText;
            button.Shortcut = actionData.Shortcut;
            // The handler is added on every class change and never removed, so each change adds
            // another handler to the same button.
            button.OnClick += () => PlayerController.Instance.DoAction(action);
        }
        // Zero-motion call that sets the initial stock and enabled state without waiting for real
        // movement.
        Player_OnMove(0.0f, 0.0f, Vector3.zero);
    }

    private void Player_OnMove(float traveledDistance, float traveledHeight, Vector3 caveMotion)
    {
        PlayerController player = PlayerController.Instance;
        PlayerClassData classData = player.CurrentClassData;
        float caveAngle = CaveController.Instance.CurrentSlopeAngle;
        bool playerEats = player.IsEating;

        int buttonIndex = -1;
        foreach (ActionButtonUI button in m_ActionPanel.Buttons)
        {
            PlayerController.KnownAction action = PlayerController.Instance.GetAction(++buttonIndex);
            PlayerActionData actionData = action.Data;

            button.Stock = action.RemainingStock;
            // Disabled while eating, when the action is unavailable, or when the slope is outside
            // [MinSlope, MaxSlope].
            button.Interactable = !playerEats && action.IsAvailable &&
                caveAngle >= actionData.MinSlope && caveAngle <= actionData.MaxSlope;
        }
    }

    private void Awake() { }

    private void Start()
    {
        // Called once by hand because the class data may already be set before this component
        // subscribes.
        Player_OnClassDataChanged(PlayerController.Instance.CurrentClassData);
        PlayerController.Instance.OnClassDataChanged += Player_OnClassDataChanged;
        PlayerController.Instance.OnMove += Player_OnMove;
    }
}
