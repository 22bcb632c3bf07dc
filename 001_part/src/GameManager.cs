/*
 * Holds progress that outlives scene loads: discovery points, rope and food levels and stocks, the
 * selected player class and the unlock state of every class. Instance creates a hidden, unsaved
 * manager on demand, and Awake loads the GameManagerData asset from Resources and initialises
 * every value. Each mutator returns false and changes nothing when it rejects its input.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Pairs a class asset with its unlock state; Unlock only turns it on, returning false if it
    /// was already unlocked.
    /// </summary>
    public class PlayerClassInfo
    {
        public string Name => Data.ClassName;
        public bool IsUnlocked { get; private set; }
        public PlayerClassData Data { get; private set; }

        public bool Unlock()
        {
            if (IsUnlocked)
                return false;
            IsUnlocked = true;
            return true;
        }

        public PlayerClassInfo(PlayerClassData playerClassData, bool isUnlocked)
        {
            Data = playerClassData;
            IsUnlocked = isUnlocked;
        }
    }

    private static GameManager s_Instance;

    private GameManagerData m_Data;
    private List<PlayerClassInfo> m_PlayerClasses;

    public static GameManager Instance
    {
        get
        {
            // AddComponent runs Awake at once, so the new manager has registered itself and loaded
            // its data before it is returned.
            if (s_Instance == null)
            {
                s_Instance = new GameObject("__GameManager__") { hideFlags = HideFlags.DontSave }
                    .AddComponent<GameManager>();
            }

            return s_Instance;
        }
    }

    public int AvailableDiscoveryPoints { get; private set; }
    public bool IncrementDiscoveryPoints(int amountToAdd)
    {
        if (amountToAdd < 0)
            return false;
        AvailableDiscoveryPoints += amountToAdd;
        return true;
    }
    public bool DecrementDiscoveryPoints(int amountToRemove)
    {
        // Spending more than the balance is refused and leaves it unchanged.
        if (amountToRemove > AvailableDiscoveryPoints)
            return false;
        AvailableDiscoveryPoints -= amountToRemove;
        return true;
    }

    public int CurrentRopeLevel { get; private set; }
    public bool IncrementRopeLevel()
    {
        // Levels start at 1 and stop at the number of rope actions, so 3 actions allow levels 1 to
        // 3.
        if (CurrentRopeLevel == m_Data.RopeActions.Count())
            return false;
        CurrentRopeLevel++;
        return true;
    }
    public int CurrentRopeStock { get; private set; }
    public bool SetRopeStock(int quantity)
    {
        if (quantity < 0)
            return false;
        CurrentRopeStock = quantity;
        return true;
    }

    public int CurrentFoodLevel { get; private set; }
    public bool IncrementFoodLevel()
    {
        // Capped the same way by the number of eat actions.
        if (CurrentFoodLevel == m_Data.EatActions.Count())
            return false;
        CurrentFoodLevel++;
        return true;
    }
    public int CurrentFoodStock { get; private set; }
    public bool SetFoodStock(int quantity)
    {
        if (quantity < 0)
            return false;
        CurrentFoodStock = quantity;
        return true;
    }

    public IEnumerable<PlayerClassInfo> PlayerClasses => m_PlayerClasses;
    public IEnumerable<PlayerActionData> EatActions => m_Data.EatActions;
    public IEnumerable<PlayerActionData> RopeActions => m_Data.RopeActions;

    public PlayerClassData CurrentPlayerClassData { get; private set; }
    public bool SetPlayerClassData(PlayerClassData playerClassData)
    {
        if (playerClassData == null)
            return false;
        CurrentPlayerClassData = playerClassData;
        return true;
    }

    private void Awake()
    {
        // A second manager disables itself and leaves the first in place.
        if (s_Instance != null && s_Instance != this)
        {
            gameObject.SetActive(false);
            Debug.LogError("More than one instance of GameManager in the scene : " + s_Instance.name + " & " + name);
            return;
        }

        s_Instance = this;
        m_Data = Resources.Load<GameManagerData>("GameManagerData");
        if (m_Data == null)
        {
            gameObject.SetActive(false);
            Debug.LogError("Missing GameManagerData in resource folder !");
            return;
        }

        // Reached only once the data has loaded; from here the manager persists across scene
        // loads.
        DontDestroyOnLoad(gameObject);

        // Initializing everything from scratch
        AvailableDiscoveryPoints = 0;
        CurrentRopeLevel = 1;
        CurrentRopeStock = 1;
        CurrentFoodLevel = 1;
        CurrentFoodStock = 1;
        m_PlayerClasses = new List<PlayerClassInfo>();
        // The first class in asset order with the lowest unlock cost starts unlocked and selected,
        // and every other class, ties included, starts locked. Min throws if the asset lists no
        // classes.
        int minUnlockCost = m_Data.PlayerClasses.Min(p => p.UnlockCost);
        bool hasFirstBeenSet = false;
        foreach (var p in m_Data.PlayerClasses)
        {
            if (!hasFirstBeenSet && p.UnlockCost == minUnlockCost)
            {
                m_PlayerClasses.Add(new PlayerClassInfo(p, true));
                CurrentPlayerClassData = p;
                hasFirstBeenSet = true;
            }
            else
            {
                m_PlayerClasses.Add(new PlayerClassInfo(p, false));
            }
        }
    }

    private void OnDestroy()
    {
        if (this == s_Instance)
        {
            s_Instance = null;
        }
    }
}
