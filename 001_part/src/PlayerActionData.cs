/*
 * Holds the editor-authored settings of one player action: its label, shortcut and purchase price,
 * the PlayerController action it runs with a numeric parameter, and the slope range in degrees
 * within which it can be used.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "New PlayerActionData", menuName = "Data/PlayerActionData")]
public class PlayerActionData : ScriptableObject
{
    [SerializeField] private string m_ActionName;
    [SerializeField] private int m_PurchaseCost;
    [SerializeField] private string m_ButtonText;
    [SerializeField] private string m_Shortcut;
    [SerializeField] private PlayerController.Action m_ActionToDo;
    [SerializeField] private float m_FloatValue;
    [SerializeField][Range(0.0f, 90.0f)] private float m_MinSlope;
    [SerializeField][Range(0.0f, 90.0f)] private float m_MaxSlope;
    
    public string ActionName => m_ActionName;
    public int PurchaseCost => m_PurchaseCost;
    public string ButtonText => m_ButtonText;
    /// <summary>
    /// Returns the first character of the trimmed, upper-cased text, so " q " gives 'Q'. Blank or
    /// missing text gives '\0'.
    /// </summary>
    public char Shortcut => !string.IsNullOrWhiteSpace(m_Shortcut)
        ? m_Shortcut.Trim().ToUpper().FirstOrDefault()
        : '\0';
    public PlayerController.Action ActionToDo => m_ActionToDo;
    /// <summary>
    /// Truncates toward zero, so 2.7 gives 2.
    /// </summary>
    public int IntValue => (int) m_FloatValue;
    public float FloatValue => m_FloatValue;
    public float MinSlope => m_MinSlope;
    public float MaxSlope => m_MaxSlope;
}
