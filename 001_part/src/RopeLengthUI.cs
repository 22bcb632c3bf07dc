using UnityEngine;
using TMPro;
using System.Linq;

public class RopeLengthUI : MonoBehaviour
{
    [SerializeField]
    private TMP_Text[] m_Labels;
    private string[] m_DefaultTexts;

    private void Awake()
    {
        // The original texts are kept so the rope suffix replaces the previous one instead of
        // piling up.
        m_DefaultTexts = m_Labels.Select(t => t.text).ToArray();
    }

    // Start is called before the first frame update
    void Start()
    {
        PlayerController.Instance.OnMove += (d, h, m) =>
        {
            if (PlayerController.Instance.IsUsingRope)
            {
                // The remaining length is rounded to whole meters. Labels are updated on move
                // events, and go back to their default texts once no rope is in use.
                string ropeText = $"{PlayerController.Instance.RemainingRopeLength:0} m";

                int i = 0;
                foreach (var label in m_Labels)
                {
                    label.text = m_DefaultTexts[i] + $" ({ropeText})";
                    i++;
                }
            }
            else
            {
                for (int i = 0; i < m_Labels.Length; i++)
                    m_Labels[i].text = m_DefaultTexts[i];
            }
        };
    }
}
