/*
 * Drives the main menu: a dropdown of all player classes that picks the class to play, a second
 * dropdown of only the still-locked classes with an unlock button, and upgrade and buy buttons for
 * rope and food, all paid from the GameManager singleton's discovery points. Awake registers every
 * listener, fills both dropdowns and draws the points and consumables. After that, each successful
 * purchase redraws only the parts it affects. The two dropdowns index different lists: the first
 * counts all classes, the second only the locked ones, both in the order of PlayerClasses.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuScreenUI : MonoBehaviour
{
    [SerializeField] private TMP_Dropdown m_PlayerClassSelector;
    [SerializeField] private TMP_Text[] m_PlayerClassStaminaValues;
    [SerializeField] private Button m_PlayButton;
    [SerializeField] private Button m_QuitButton;
    [SerializeField] private TMP_Text m_DiscoveryPoints;
    [SerializeField] private TMP_Text[] m_ConsumableValues;
    [SerializeField] private Button[] m_ConsumableButtons;
    [SerializeField] private TMP_Dropdown m_LockedPlayerClassSelector;
    [SerializeField] private TMP_Text[] m_LockedPlayerClassStaminaValues;
    [SerializeField] private Button m_UnlockPlayerClassButton;
    [SerializeField] private string m_GameplaySceneName;
    [SerializeField] private string m_ExitGameSceneName;
    /// <summary>
    /// Position of the chosen entry within the locked-only list, not within all classes, and -1
    /// while nothing is selected. It is written by the locked dropdown's listener and read by the
    /// unlock button.
    /// </summary>
    private int m_SelectedLockedPlayerClassIndex;

    private void FillPlayerClassSelector()
    {
        GameManager game = GameManager.Instance;

        // Disabled until the listener invoked below decides whether the selected class is
        // unlocked.
        m_PlayButton.interactable = false;
        m_PlayerClassSelector.options.Clear();
        // Entries keep the order of PlayerClasses, so a dropdown index is also an index into that
        // collection.
        foreach (GameManager.PlayerClassInfo playerClass in game.PlayerClasses)
            m_PlayerClassSelector.options.Add(new TMP_Dropdown.OptionData()
            {
                text = playerClass.IsUnlocked
                    ? playerClass.Name
                    : $"{playerClass.Name} [Locked]"
            });
        // Invoking the listener directly refreshes the stamina texts and the Play button for the
        // selected entry, whose value does not change and would raise no change.
        m_PlayerClassSelector.onValueChanged.Invoke(m_PlayerClassSelector.value);
    }

    private void FillLockedPlayerClassSelector()
    {
        GameManager game = GameManager.Instance;

        // Both are reset before refilling, and the listener triggered below sets them again for
        // the new first entry.
        m_UnlockPlayerClassButton.interactable = false;
        m_SelectedLockedPlayerClassIndex = -1;
        m_LockedPlayerClassSelector.options.Clear();
        foreach (GameManager.PlayerClassInfo playerClass in game.PlayerClasses.Where(p => !p.IsUnlocked))
            m_LockedPlayerClassSelector.options.Add(new TMP_Dropdown.OptionData()
            {
                text = playerClass.Name
            });
        // Moving the value away and back makes the listener run for the first entry even when 0
        // was already selected, since assigning an unchanged value raises no change.
        m_LockedPlayerClassSelector.value = -1;
        m_LockedPlayerClassSelector.value = 0;
    }

    private void DisplayAvailableDiscoveryPoints()
    {
        int discoveryPoints = GameManager.Instance.AvailableDiscoveryPoints;

        m_DiscoveryPoints.text = FormattedValue(discoveryPoints);
    }

    private void DisplayConsumables()
    {
        GameManager game = GameManager.Instance;
        int discoveryPoints = game.AvailableDiscoveryPoints;
        // Levels count from 1: at level n, buying costs the price of action n-1 and upgrading
        // costs ten times the price of action n. With three rope actions at level 2, buying costs
        // RopeActions[1].PurchaseCost and upgrading costs ten times RopeActions[2].PurchaseCost.
        // At level 3 there is no next action, so the upgrade cost is 0 and the button shows the
        // maximum.
        int ropeUpgradeCost = game.CurrentRopeLevel < game.RopeActions.Count()
            ? game.RopeActions.ElementAt(game.CurrentRopeLevel).PurchaseCost * 10
            : 0;
        int ropeBuyCost = game.RopeActions.ElementAt(game.CurrentRopeLevel - 1).PurchaseCost;
        int foodUpgradeCost = game.CurrentFoodLevel < game.EatActions.Count()
            ? game.EatActions.ElementAt(game.CurrentFoodLevel).PurchaseCost * 10
            : 0;
        int foodBuyCost = game.EatActions.ElementAt(game.CurrentFoodLevel - 1).PurchaseCost;

        m_ConsumableValues[0].text = FormattedValue(game.CurrentRopeLevel);
        m_ConsumableValues[1].text = FormattedValue(game.CurrentRopeStock);
        m_ConsumableValues[2].text = FormattedValue(game.CurrentFoodLevel);
        m_ConsumableValues[3].text = FormattedValue(game.CurrentFoodStock);
        if (game.CurrentRopeLevel < game.RopeActions.Count())
        {
            m_ConsumableButtons[0].GetComponentInChildren<TMP_Text>().text = $"Upgrade for {FormattedValue(ropeUpgradeCost)}";
            // Enabled only while affordable; the click handler checks the cost again before
            // spending.
            m_ConsumableButtons[0].interactable = ropeUpgradeCost <= discoveryPoints;
        }
        else
        {
            m_ConsumableButtons[0].GetComponentInChildren<TMP_Text>().text = "Maximum Level";
            m_ConsumableButtons[0].interactable = false;
        }
        m_ConsumableButtons[1].GetComponentInChildren<TMP_Text>().text = $"Buy for {FormattedValue(ropeBuyCost)}";
        m_ConsumableButtons[1].interactable = ropeBuyCost <= discoveryPoints;
        if (game.CurrentFoodLevel < game.EatActions.Count())
        {
            m_ConsumableButtons[2].GetComponentInChildren<TMP_Text>().text = $"Upgrade for {FormattedValue(foodUpgradeCost)}";
            m_ConsumableButtons[2].interactable = foodUpgradeCost <= discoveryPoints;
        }
        else
        {
            m_ConsumableButtons[2].GetComponentInChildren<TMP_Text>().text = "Maximum Level";
            m_ConsumableButtons[2].interactable = false;
        }
        m_ConsumableButtons[3].GetComponentInChildren<TMP_Text>().text = $"Buy for {FormattedValue(foodBuyCost)}";
        m_ConsumableButtons[3].interactable = foodBuyCost <= discoveryPoints;
    }

    /// <summary>
    /// Groups thousands with apostrophes: 1234567 formats as "1 234 567" and becomes "1'234'567".
    /// For 42, the unused placeholders leave leading spaces, which TrimStart removes.
    /// </summary>
    private string FormattedValue(int value) =>
        value.ToString("### ### ##0").TrimStart().Replace(' ', '\'');

    private void Awake()
    {
        m_SelectedLockedPlayerClassIndex = -1;
        // Each listener is added before its Fill call, because the Fill methods fire it to draw
        // the initial state. The index here counts all classes, locked ones included. Only an
        // unlocked class becomes the GameManager's current class data and enables Play.
        m_PlayerClassSelector.onValueChanged.AddListener((classIndex) =>
        {
            if (classIndex >= 0)
            {
                GameManager game = GameManager.Instance;
                GameManager.PlayerClassInfo playerClass = game.PlayerClasses.ElementAt(classIndex);

                m_PlayerClassStaminaValues[0].text = playerClass.Data.MaximumStamina.ToString();
                m_PlayerClassStaminaValues[1].text = playerClass.Data.StaminaStageCount.ToString();
                m_PlayerClassStaminaValues[2].text = playerClass.Data.MaximumStaminaPerStage.ToString();
                m_PlayButton.interactable = playerClass.IsUnlocked;
                if (playerClass.IsUnlocked)
                    game.SetPlayerClassData(playerClass.Data);
            }
            else
            {
                // A negative index means no selection, so placeholders are shown and Play is
                // blocked.
                foreach (TMP_Text text in m_PlayerClassStaminaValues)
                    text.text = "/";
                m_PlayButton.interactable = false;
            }
        });
        FillPlayerClassSelector();
        m_LockedPlayerClassSelector.onValueChanged.AddListener((classIndex) =>
        {
            m_SelectedLockedPlayerClassIndex = classIndex;
            if (classIndex >= 0)
            {
                GameManager game = GameManager.Instance;
                int discoveryPoints = game.AvailableDiscoveryPoints;
                // Uses the same filter as FillLockedPlayerClassSelector, so the index lines up
                // with the dropdown entries.
                GameManager.PlayerClassInfo playerClass =
                    game.PlayerClasses.Where(p => !p.IsUnlocked).ElementAt(classIndex);

                m_LockedPlayerClassStaminaValues[0].text = playerClass.Data.MaximumStamina.ToString();
                m_LockedPlayerClassStaminaValues[1].text = playerClass.Data.StaminaStageCount.ToString();
                m_LockedPlayerClassStaminaValues[2].text = playerClass.Data.MaximumStaminaPerStage.ToString();
                m_UnlockPlayerClassButton.GetComponentInChildren<TMP_Text>().text =
                    $"Unlock this Spelunker for {FormattedValue(playerClass.Data.UnlockCost)}";
                m_UnlockPlayerClassButton.interactable = playerClass.Data.UnlockCost <= discoveryPoints;
            }
            else
            {
                foreach (TMP_Text text in m_LockedPlayerClassStaminaValues)
                    text.text = "/";
                m_UnlockPlayerClassButton.interactable = false;
            }
        });
        FillLockedPlayerClassSelector();

        // Configure the consumable purchase buttons
        m_ConsumableButtons[0].onClick.AddListener(() =>
        {
            GameManager game = GameManager.Instance;
            int discoveryPoints = game.AvailableDiscoveryPoints;
            int cost = game.RopeActions.ElementAt(game.CurrentRopeLevel).PurchaseCost * 10;

            // The && chain runs the steps in order and stops at the first false. An unaffordable
            // cost changes nothing, and a level that cannot rise spends no points. The display is
            // redrawn only when all three steps succeed.
            if (cost <= discoveryPoints && game.IncrementRopeLevel() && game.DecrementDiscoveryPoints(cost))
            {
                DisplayAvailableDiscoveryPoints();
                DisplayConsumables();
            }
        });
        m_ConsumableButtons[1].onClick.AddListener(() =>
        {
            GameManager game = GameManager.Instance;
            int discoveryPoints = game.AvailableDiscoveryPoints;
            // Buying adds one item at the current level's price, matching the label drawn by
            // DisplayConsumables.
            int cost = game.RopeActions.ElementAt(game.CurrentRopeLevel - 1).PurchaseCost;

            if (cost <= discoveryPoints && game.SetRopeStock(game.CurrentRopeStock + 1) && game.DecrementDiscoveryPoints(cost))
            {
                DisplayAvailableDiscoveryPoints();
                DisplayConsumables();
            }
        });
        m_ConsumableButtons[2].onClick.AddListener(() =>
        {
            GameManager game = GameManager.Instance;
            int discoveryPoints = game.AvailableDiscoveryPoints;
            int cost = game.EatActions.ElementAt(game.CurrentFoodLevel).PurchaseCost * 10;

            if (cost <= discoveryPoints && game.IncrementFoodLevel() && game.DecrementDiscoveryPoints(cost))
            {
                DisplayAvailableDiscoveryPoints();
                DisplayConsumables();
            }
        });
        m_ConsumableButtons[3].onClick.AddListener(() =>
        {
            GameManager game = GameManager.Instance;
            int discoveryPoints = game.AvailableDiscoveryPoints;
            int cost = game.EatActions.ElementAt(game.CurrentFoodLevel - 1).PurchaseCost;

            if (cost <= discoveryPoints && game.SetFoodStock(game.CurrentFoodStock + 1) && game.DecrementDiscoveryPoints(cost))
            {
                DisplayAvailableDiscoveryPoints();
                DisplayConsumables();
            }
        });

        // Unlock player class
        m_UnlockPlayerClassButton.onClick.AddListener(() =>
        {
            GameManager game = GameManager.Instance;
            int discoveryPoints = game.AvailableDiscoveryPoints;
            // The class is taken from the locked list before unlocking, because the stored index
            // stops matching once the class leaves that list.
            GameManager.PlayerClassInfo playerClass =
                    game.PlayerClasses.Where(p => !p.IsUnlocked).ElementAt(m_SelectedLockedPlayerClassIndex);

            if (playerClass.Data.UnlockCost <= discoveryPoints && playerClass.Unlock() &&
                game.DecrementDiscoveryPoints(playerClass.Data.UnlockCost))
            {
                DisplayAvailableDiscoveryPoints();
                // Both dropdowns are rebuilt because the unlocked class leaves the locked list and
                // loses its [Locked] tag in the main list.
                FillLockedPlayerClassSelector();
                FillPlayerClassSelector();
            }
        });

        // Exit the menu
        m_PlayButton.onClick.AddListener(() =>
        {
            // The gameplay scene loads only once class data has been set, which the class dropdown
            // does for unlocked classes.
            if (GameManager.Instance.CurrentPlayerClassData != null)
                SceneManager.LoadScene(m_GameplaySceneName);
        });
        m_QuitButton.onClick.AddListener(() => SceneManager.LoadScene(m_ExitGameSceneName));

        DisplayAvailableDiscoveryPoints();
        DisplayConsumables();
    }
}
