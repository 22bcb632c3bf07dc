/*
 * Builds a horizontal row of StageUI children from a prefab. Setting StageCount destroys or
 * instantiates stages at the end of the list and subscribes to each new stage's resize event. It
 * then recomputes the panel's width from the stage widths and spacing and raises OnResize. The
 * list is created in Awake, so StageCount must not be used before then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StagePanelUI : MonoBehaviour
{
    [SerializeField]
    private StageUI m_StagePrefab;

    private List<StageUI> m_Stages;

    public int StageCount
    {
        get => m_Stages.Count;
        set
        {
            // A count below 1, the current count or a missing prefab leaves the panel unchanged.
            if (value < 1) { return; }

            if (value == m_Stages.Count) { return; }
            if (m_StagePrefab == null || m_StagePrefab.gameObject == null) { return; }

            while (m_Stages.Count > value)
            {
                GameObject.Destroy(m_Stages[m_Stages.Count - 1].gameObject);
                m_Stages.RemoveAt(m_Stages.Count - 1);
            }

            while (m_Stages.Count < value)
            {
                GameObject item = GameObject.Instantiate(m_StagePrefab.gameObject);
                item.transform.SetParent(this.transform, false);
                m_Stages.Add(item.GetComponent<StageUI>());
                m_Stages[m_Stages.Count - 1].OnResize += StagePanelUI_OnResize;
            }

            // This applies the previous Width; the call below recomputes it from the stages and
            // applies it again.
            this.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.Width);
            StagePanelUI_OnResize(0, 0.0f);
        }
    }

    public StageUI GetStage(int index) => index < 0 || index >= m_Stages.Count ? null : m_Stages[index];
    public IEnumerable<StageUI> Stages => m_Stages;

    public delegate void OnResizeMethod(int stageCount, float newWidth);
    public event OnResizeMethod OnResize;

    public float Width { get; private set; }

    private void StagePanelUI_OnResize(int itemCount, float newWidth)
    {
        float spacing = m_Stages.Count > 0 ? m_Stages[0].Spacing : 0.0f;
        // The first stage's spacing is used before, between and after the stages. Two stages 50
        // wide with a spacing of 5 give 100 + 3 * 5 = 115. The arguments are ignored.
        this.Width = m_Stages.Sum(s => s.Width) + (m_Stages.Count + 1) * spacing;

        this.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.Width);

        if (OnResize != null) { OnResize(m_Stages.Count, this.Width); }
    }

    private void Awake()
    {
        m_Stages = new List<StageUI>();
        this.Width = 0.0f;
    }

    // Start is called before the first frame update
    void Start()
    {

    }
}
