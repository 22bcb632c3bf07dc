/*
 * End-of-run screen that keeps its titles, reason labels and menu button hidden until the player
 * raises game over, then fills and shows them. On that event it also saves the remaining rope and
 * food stocks to GameManager and, for a rest, banks the run's discovery points. The button loads
 * the menu scene.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameOverUI : MonoBehaviour
{
    /// <summary>
    /// Values index TitleTexts and ReasonTexts, so the enum and both arrays must keep the same
    /// order.
    /// </summary>
    public enum Reason
    {
        OutOfStamina = 0,
        Rest
    }

    private static string[] TitleTexts { get; } = new string[]
    {
            "Game Over",
            "Run Over"
    };
    private static string[] ReasonTexts { get; } = new string[]
    {
            "Out of Stamina",
            "For Rest"
    };

    [SerializeField] private TMP_Text[] m_Title;
    [SerializeField] private TMP_Text[] m_Reason;
    [SerializeField] private Button m_ReturnToMenuButton;

    [SerializeField] private string m_MenuSceneName;

    private void Awake()
    {
        foreach (var t in m_Title)
        {
            t.gameObject.SetActive(false);
        }
        foreach (var t in m_Reason)
        {
            t.gameObject.SetActive(false);
        }
        m_ReturnToMenuButton.gameObject.SetActive(false);

        m_ReturnToMenuButton.onClick.AddListener(() =>
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(m_MenuSceneName);
        });
    }

    private void Start()
    {
        if (PlayerController.Instance != null)
        {
            PlayerController.Instance.OnGameOver += reason =>
            {
                GameManager.Instance.SetRopeStock(PlayerController.Instance.Actions.FirstOrDefault(a => a.Data.ActionToDo == PlayerController.Action.UseRope).RemainingStock);
                GameManager.Instance.SetFoodStock(PlayerController.Instance.Actions.FirstOrDefault(a => a.Data.ActionToDo == PlayerController.Action.Eat).RemainingStock);

                // Only resting adds the run's points to the total; running out of stamina adds
                // nothing.
                if (reason == Reason.Rest)
                    GameManager.Instance.IncrementDiscoveryPoints(PlayerController.Instance.DiscoveryPoints);

                // A reason past the end of the tables falls back to "Game Over" for the title and
                // to no reason text, so the reason labels stay hidden.
                string title = (int)reason < TitleTexts.Length ? TitleTexts[(int)reason].Trim() : "Game Over";
                foreach (var t in m_Title)
                {
                    t.text = title;
                    t.gameObject.SetActive(true);
                }
                string reasonText = (int)reason < ReasonTexts.Length ? ReasonTexts[(int)reason].Trim() : null;
                if (!string.IsNullOrEmpty(reasonText))
                {
                    foreach (var t in m_Reason)
                    {
                        t.text = reasonText;
                        t.gameObject.SetActive(true);
                    }
                }

                m_ReturnToMenuButton.gameObject.SetActive(true);
            };
        }
    }
}
