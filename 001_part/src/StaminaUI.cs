/*
 * Shows the player's stamina as rows of stage items plus an optional pair of bars, redrawing from
 * PlayerController data whenever the class data or stamina changes. Awake decides whether the bars
 * are used. Start pushes the current values once and only then subscribes, so the display is
 * correct before the first event arrives. Both stamina views read the same controller values.
 */
using UnityEngine;

public class StaminaUI : MonoBehaviour
{
    #region Editor
    [SerializeField] private StagePanelUI m_StagePanel = null;
    [SerializeField] private RectTransform m_FullBar = null;
    [SerializeField] private RectTransform m_RemainingBar = null;
    #endregion

    #region Events handlers
    /// <summary>
    /// Sets the stage count before iterating, so the per-stage item count is applied to the stages
    /// listed after that change.
    /// </summary>
    private void Player_OnClassDataChanged(PlayerClassData classData)
    {
        m_StagePanel.StageCount = classData.StaminaStageCount;
        foreach (StageUI stage in m_StagePanel.Stages)
            stage.ItemCount = classData.MaximumStaminaPerStage;
    }
    /// <summary>
    /// Stages below the remaining count are lit, the stage at that index is lit up to the remaining
    /// value, and later stages are dark. With 2 stages left and a value of 3 on five-item stages,
    /// stages 0 and 1 are full, stage 2 lights its first three items, and stage 3 is empty.
    /// </summary>
    private void Player_OnStaminaChanged()
    {
        int remainingStages = PlayerController.Instance.RemainingStaminaStages;
        int remainingStagesValue = PlayerController.Instance.RemainingStageStaminaValue;
        for (int i = 0; i < m_StagePanel.StageCount; i++)
        {
            StageUI stage = m_StagePanel.GetStage(i);
            if (i < remainingStages) // Full
            {
                foreach (StageItemUI item in stage.Items)
                    item.Color = item.FullColor;
            }
            else if (i == remainingStages) // Partialy full
            {
                int value = remainingStagesValue;
                foreach (StageItemUI item in stage.Items)
                    item.Color = ((value--) > 0) ? item.FullColor : item.EmptyColor;
            }
            else // Empty
            {
                foreach (StageItemUI item in stage.Items)
                    item.Color = item.EmptyColor;
            }
        }

        if (m_RemainingBar != null)
        {
            float remainingPercent = PlayerController.Instance.RemainingStaminaPercent;
            m_RemainingBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_StagePanel.Width * remainingPercent);
        }
    }
    /// <summary>
    /// Subscribed only when both bars exist, so neither is null here. A width of 200 at 25%
    /// remaining gives a 50-wide remaining bar.
    /// </summary>
    private void StagePanel_OnResize(int count, float width)
    {
        float remainingPercent = PlayerController.Instance.RemainingStaminaPercent;

        m_FullBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        m_RemainingBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width * remainingPercent);
    }
    #endregion

    #region Unity cycle
    private void Awake()
    {
        // Resize tracking needs both bars. With only one assigned, that one is hidden instead.
        if(m_FullBar != null && m_RemainingBar != null)
            m_StagePanel.OnResize += this.StagePanel_OnResize;
        else
        {
            if(m_FullBar != null)
                m_FullBar.gameObject.SetActive(false);
            if (m_RemainingBar != null)
                m_RemainingBar.gameObject.SetActive(false);
        }
    }
    private void Start()
    {
        Player_OnClassDataChanged(PlayerController.Instance.CurrentClassData);
        PlayerController.Instance.OnClassDataChanged += this.Player_OnClassDataChanged;

        Player_OnStaminaChanged();
        PlayerController.Instance.OnStaminaChanged += this.Player_OnStaminaChanged;
    }
    #endregion
}
