/*
 * Builds a row of StageItemUI children from a prefab and sizes itself to fit. Setting ItemCount
 * destroys or instantiates items at the end, sets Spacing equal to the prefab's item width, and
 * resizes its RectTransform. It then raises OnResize, which StagePanelUI subscribes to so it can
 * recompute its own width. The list is created in Awake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageUI : MonoBehaviour
{
    [SerializeField]
    private StageItemUI m_StageItemPrefab;
    
    private List<StageItemUI> m_StageItems;

    public int ItemCount
    {
        get => m_StageItems.Count;
        set
        {
            // A count below 1, the current count or a missing prefab leaves the row unchanged.
            if (value < 1) { return; }

            if (value == m_StageItems.Count) { return; }
            if (m_StageItemPrefab == null || m_StageItemPrefab.gameObject == null) { return; }

            float itemWidth = m_StageItemPrefab.Width;
            this.Spacing = itemWidth;

            while (m_StageItems.Count > value)
            {
                GameObject.Destroy(m_StageItems[m_StageItems.Count - 1].gameObject);
                m_StageItems.RemoveAt(m_StageItems.Count - 1);
            }

            while (m_StageItems.Count < value)
            {
                GameObject item = GameObject.Instantiate(m_StageItemPrefab.gameObject);
                item.transform.SetParent(this.transform, false);
                m_StageItems.Add(item.GetComponent<StageItemUI>());
            }

            // Items take n widths and the gaps take n + 1 spacings. Three items 10 wide give 3 *
            // 10 + 4 * 10 = 70.
            this.Width = m_StageItems.Count * itemWidth + (m_StageItems.Count + 1) * this.Spacing;

            this.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.Width);

            if (OnResize != null) { OnResize(m_StageItems.Count, this.Width); }
        }
    }

    public StageItemUI GetItem(int index) => index < 0 || index >= m_StageItems.Count ? null : m_StageItems[index];
    public IEnumerable<StageItemUI> Items => m_StageItems;

    public delegate void OnResizeMethod(int itemCount, float newWidth);
    public event OnResizeMethod OnResize;

    public float Spacing { get; private set; }
    public float Width { get; private set; }

    private void Awake()
    {
        m_StageItems = new List<StageItemUI>();

        this.Width = 0.0f;
        this.Spacing = 0.0f;
    }

    // Start is called before the first frame update
    void Start()
    {

    }
}
