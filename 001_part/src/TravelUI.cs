/*
 * Shows distance, height and discovery points as counters that roll toward new values over a set
 * duration, and shows the slope angle at once with a color for its steepness. Player events set
 * targets through UpdateValue, and one shared coroutine moves every counter toward its target
 * until all have arrived. The LabelId values index both the value-element array and the two value
 * arrays, so their order must match.
 */
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;

public class TravelUI : MonoBehaviour
{
    private enum LabelId
    {
        Distance = 0,
        Height,
        Discoveries,
    }


    #region Editor
    [SerializeField] private TMP_Text m_TravelDistanceLabel = null;
    [SerializeField] private TMP_Text m_TravelDistanceValue = null;
    [SerializeField] private TMP_Text m_TravelHeightLabel = null;
    [SerializeField] private TMP_Text m_TravelHeightValue = null;
    [SerializeField] private TMP_Text m_DiscoveryPointLabel = null;
    [SerializeField] private TMP_Text m_DiscoveryPointValue = null;
    [SerializeField] private TMP_Text m_SlopeLabel = null;
    [SerializeField] private TMP_Text m_SlopeValue = null;
    /// <summary>
    /// Time in seconds for a counter to go from its value when a new target arrives to that target.
    /// </summary>
    [SerializeField, Range(0.1f, 10.0f)] private float m_AnimationDuration;

    [SerializeField] private Gradient m_SlopeColorGradient = null;
    #endregion

    #region Members
    private TMP_Text[] m_LabelElements = null;
    private TMP_Text[] m_ValueElements = null;

    /// <summary>
    /// Values currently shown, and the latest targets, one per counter.
    /// </summary>
    private int[] m_CurrentValues = null;
    private int[] m_NewValues = null;

    /// <summary>
    /// Non-null while Animate is running, so at most one animation coroutine exists at a time.
    /// </summary>
    private Coroutine m_AnimationCoroutine = null;
    #endregion

    #region Events handlers
    /// <summary>
    /// Ignores a target equal to the last one so a running animation is not restarted. A new target
    /// only starts the coroutine when none is running, and a running one picks the target up on its
    /// next frame.
    /// </summary>
    private void UpdateValue(int id, int newValue)
    {
        if (newValue == m_NewValues[id])
            return;

        m_NewValues[id] = newValue;

        if (m_AnimationCoroutine == null)
            m_AnimationCoroutine = StartCoroutine(Animate());
    }
    /// <summary>
    /// End values start equal to the shown values, so any pending target counts as changed on the
    /// first frame.
    /// </summary>
    private IEnumerator Animate()
    {
        int[] startValues = m_CurrentValues.ToArray();
        int[] endValues = m_CurrentValues.ToArray();
        float[] startTimes = new float[endValues.Length];
        float[] endTimes = new float[endValues.Length];

        bool needUpdate;
        float currentTime;
        do
        {
            // Waits a frame before each pass, so targets set in the meantime are gathered
            // together.
            yield return null;

            currentTime = Time.time;
            for (int i = 0; i < m_ValueElements.Length; i++)
            {
                // A target that moved restarts that counter's interpolation from its shown value,
                // with a full duration starting now.
                if (m_NewValues[i] != endValues[i])
                {
                    startValues[i] = m_CurrentValues[i];
                    endValues[i] = m_NewValues[i];
                    startTimes[i] = currentTime;
                    endTimes[i] = currentTime + m_AnimationDuration;
                }
            }

            needUpdate = false;
            for (int i = 0; i < m_ValueElements.Length; i++)
            {
                if (m_CurrentValues[i] != endValues[i])
                {
                    // With a start of 0, an end of 100 and a 2-second duration, 0.5 s gives a
                    // ratio of 0.25 and shows 25. The ratio is clamped, so at the end time the
                    // value equals the target exactly.
                    float ratio = Mathf.InverseLerp(startTimes[i], endTimes[i], currentTime);
                    int value = Mathf.FloorToInt(Mathf.Lerp(startValues[i], endValues[i], ratio));
                    // The text is rewritten only when the whole number changes.
                    if(value != m_CurrentValues[i])
                    {
                        m_CurrentValues[i] = value;
                        DisplayValue(i);
                    }
                    needUpdate = true;
                }
            }
        }
        while (needUpdate);

        // Clearing the handle lets the next UpdateValue start a fresh coroutine.
        m_AnimationCoroutine = null;
    }
    private void DisplayValue(int id)
    {
        // The English format groups digits in threes with commas, and these are then turned into
        // apostrophes. 1234567 shows as 1'234'567, -1234 as -1'234, and zero still shows as "0".
        m_ValueElements[id].text = m_CurrentValues[id].ToString("#,##0", Zentavio.EnglishCulture).Replace(',', '\'');
    }

    private void Player_OnMove(float traveledDistance, float traveledHeight, Vector3 caveMotion)
    {
        UpdateValue((int)LabelId.Distance, Mathf.FloorToInt(traveledDistance));
        UpdateValue((int)LabelId.Height, Mathf.FloorToInt(traveledHeight));

        float angle = CaveController.Instance.CurrentSlopeAngle;
        // Maps 0 to 90 degrees onto 0 to 1, clamped. A 45-degree slope gives 0.5, halfway along
        // the gradient, or halfway from white to red without one.
        float angleRatio = Mathf.InverseLerp(0.0f, 90.0f, angle);
        m_SlopeLabel.faceColor = (m_SlopeColorGradient != null) ? m_SlopeColorGradient.Evaluate(angleRatio) : Color.Lerp(Color.white, Color.red, angleRatio);
        m_SlopeValue.faceColor = m_SlopeLabel.faceColor;
        // The format keeps one decimal and at least one integer digit: 12.34 shows as "12.3" and
        // 0.5 as "0.5". A decimal comma from the current culture is turned into a dot.
        m_SlopeValue.text = angle.ToString("#0.0").Replace(',', '.');
    }
    private void Player_OnDiscoveryPointsChanged(int discoveryPoints)
    {
        UpdateValue((int)LabelId.Discoveries, discoveryPoints);
    }
    #endregion

    #region Unity cycle
    private void Awake()
    {
        m_TravelDistanceValue.text = string.Empty;
        m_TravelHeightValue.text = string.Empty;
        m_DiscoveryPointValue.text = string.Empty;
        m_SlopeLabel.faceColor = (m_SlopeColorGradient != null) ? m_SlopeColorGradient.Evaluate(0.0f) : Color.white;
        m_SlopeValue.text = "0.0";

        m_LabelElements = new TMP_Text[] {
            m_TravelDistanceLabel,
            m_TravelHeightLabel,
            m_DiscoveryPointLabel,
        };
        m_ValueElements = new TMP_Text[] {
            m_TravelDistanceValue,
            m_TravelHeightValue,
            m_DiscoveryPointValue,
        };

        // Both arrays start at zero, so each counter first shows "0", and an early target of zero
        // is ignored as unchanged.
        m_CurrentValues = new int[m_ValueElements.Length];
        m_NewValues = new int[m_ValueElements.Length];
        for (int i = 0; i < m_ValueElements.Length; i++)
            DisplayValue(i);
    }
    private void Start()
    {
        // Pushes the current totals before subscribing. These arrive as targets, so the counters
        // roll up from zero.
        Player_OnMove(PlayerController.Instance.TraveledDistance, PlayerController.Instance.TraveledHeight, Vector3.zero);
        PlayerController.Instance.OnMove += this.Player_OnMove;
        Player_OnDiscoveryPointsChanged(PlayerController.Instance.DiscoveryPoints);
        PlayerController.Instance.OnDiscoveryPointsChanged += this.Player_OnDiscoveryPointsChanged;
    }
    #endregion
}
