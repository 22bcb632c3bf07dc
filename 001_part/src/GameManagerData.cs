/*
 * Asset holding the player classes and the eat and rope actions; GameManager loads it by the name
 * "GameManagerData" from a Resources folder and reads each list as a sequence to enumerate.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GameManagerData", menuName = "Data/GameManagerData")]
public class GameManagerData : ScriptableObject
{
    [SerializeField] private PlayerClassData[] m_PlayerClasses;
    [SerializeField] private PlayerActionData[] m_EatActions;
    [SerializeField] private PlayerActionData[] m_RopeActions;

    public IEnumerable<PlayerClassData> PlayerClasses => m_PlayerClasses;
    public IEnumerable<PlayerActionData> EatActions => m_EatActions;
    public IEnumerable<PlayerActionData> RopeActions => m_RopeActions;
}
