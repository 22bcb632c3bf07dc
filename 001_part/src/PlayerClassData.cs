/*
 * Holds the editor-authored settings of one playable class: its name and unlock price, stamina
 * split into equal stages with drain and regeneration rates, and the ordered list of actions it
 * offers.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New PlayerClassData", menuName = "Data/PlayerClassData")]
public class PlayerClassData : ScriptableObject
{
    [SerializeField] private string m_ClassName;
    [SerializeField] private int m_UnlockCost;
    [SerializeField][Range(1, 100)] private int m_MaximumStaminaPerStage;
    [SerializeField][Range(1, 100)] private int m_StaminaStageCount;
    [SerializeField][Range(0.1f, 1.0f)] private float m_StaminaDecrementOnMove;
    [SerializeField][Range(0.1f, 1.0f)] private float m_StaminaIncrementOnIdle;
    [SerializeField] private PlayerActionData[] m_Actions;

    public string ClassName => m_ClassName;
    public int UnlockCost => m_UnlockCost;
    public int MaximumStaminaPerStage => m_MaximumStaminaPerStage;
    public int StaminaStageCount => m_StaminaStageCount;
    /// <summary>
    /// Multiplies stages by stamina per stage, so 4 stages of 25 give 100. With both fields in
    /// 1–100, the result ranges from 1 to 10000.
    /// </summary>
    public int MaximumStamina => m_StaminaStageCount * m_MaximumStaminaPerStage;
    public float StaminaDecrementOnMove => m_StaminaDecrementOnMove;
    public float StaminaIncrementOnIdle => m_StaminaIncrementOnIdle;
    public int ActionCount => m_Actions.Length;
    /// <summary>
    /// Returns null for an index outside the array instead of throwing.
    /// </summary>
    public PlayerActionData GetAction(int index) => index >= 0 && index < m_Actions.Length ? m_Actions[index] : null;
    public IEnumerable<PlayerActionData> Actions => m_Actions;
}
