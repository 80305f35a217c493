// Stand-in for the UITableView plugin: a vertical list on a ScrollRect that shows only the rows in view, with cells reused by identifier.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class UITableView : MonoBehaviour
{
    private UITableViewDataSource m_dataSource;
    private UITableViewDelegate m_delegate;
    private ScrollRect m_scrollRect;
    private bool m_bLoaded;
    private float m_fOffset;
    private Vector2 m_vecNotifiedOffset = new Vector2(float.NaN, float.NaN);

    // The top of each row in the content, and the content's height below the last row.
    private readonly List<float> m_listRowTops = new List<float>();
    private float m_fContentHeight;

    private readonly Dictionary<int, UITableViewCell> m_dicVisibleCells = new Dictionary<int, UITableViewCell>();
    private readonly Dictionary<string, Stack<UITableViewCell>> m_dicReusableCells = new Dictionary<string, Stack<UITableViewCell>>();

    public UITableViewDataSource Datasource
    {
        get { return m_dataSource; }
        set
        {
            m_dataSource = value;
            m_bLoaded = false;
        }
    }

    public UITableViewDelegate Delegate
    {
        get { return m_delegate; }
        set
        {
            m_delegate = value;
            m_bLoaded = false;
        }
    }

    void Awake()
    {
        ScrollRect scrollRect = getScrollRect();
        scrollRect.onValueChanged.AddListener(onScrollRectChanged);
    }

    void Start()
    {
        if (!m_bLoaded)
        {
            reloadData();
        }
    }

    /// <summary>Scrolls so that the content's point offset.y (from its top) is at the top of the view.</summary>
    public void ScrollToOffset(Vector2 offset)
    {
        if (!m_bLoaded)
        {
            reloadData();
        }
        m_fOffset = clampOffset(offset.y);
        RectTransform rtContent = getScrollRect().content;
        if (rtContent != null)
        {
            rtContent.anchoredPosition = new Vector2(rtContent.anchoredPosition.x, m_fOffset);
        }
        refreshVisibleRows();
    }

    /// <summary>A cell kept for reuse with this identifier, or null when none is free.</summary>
    public UITableViewCell DequeueReusableCellWithIdentifier(string identifier)
    {
        Stack<UITableViewCell> stackCells;
        if (identifier == null || !m_dicReusableCells.TryGetValue(identifier, out stackCells))
        {
            return null;
        }
        while (stackCells.Count > 0)
        {
            UITableViewCell cell = stackCells.Pop();
            if (cell != null)
            {
                return cell;
            }
        }
        return null;
    }

    /// <summary>Asks the data source again for the rows and their heights, and shows the rows in view.</summary>
    private void reloadData()
    {
        m_bLoaded = true;
        foreach (KeyValuePair<int, UITableViewCell> pair in new List<KeyValuePair<int, UITableViewCell>>(m_dicVisibleCells))
        {
            recycleCell(pair.Key);
        }
        m_listRowTops.Clear();
        m_fContentHeight = 0f;
        int nCount = m_dataSource != null ? (int)m_dataSource.NumberOfCells(this) : 0;
        for (int i = 0; i < nCount; i++)
        {
            m_listRowTops.Add(m_fContentHeight);
            m_fContentHeight += m_delegate != null ? Mathf.Max(0f, m_delegate.HeightForIndex(this, i)) : 0f;
        }
        RectTransform rtContent = getScrollRect().content;
        if (rtContent != null)
        {
            // The content hangs from the top of the view: its anchored y is the scroll offset.
            rtContent.anchorMin = new Vector2(0f, 1f);
            rtContent.anchorMax = new Vector2(1f, 1f);
            rtContent.pivot = new Vector2(0.5f, 1f);
            rtContent.sizeDelta = new Vector2(0f, m_fContentHeight);
            m_fOffset = clampOffset(rtContent.anchoredPosition.y);
        }
        else
        {
            m_fOffset = clampOffset(m_fOffset);
        }
        refreshVisibleRows();
    }

    private void onScrollRectChanged(Vector2 vecNormalized)
    {
        if (!m_bLoaded)
        {
            return;
        }
        RectTransform rtContent = getScrollRect().content;
        if (rtContent != null)
        {
            m_fOffset = clampOffset(rtContent.anchoredPosition.y);
        }
        refreshVisibleRows();
    }

    /// <summary>Shows a cell for each row between the offset and the offset plus the view's height, and keeps the others for reuse.</summary>
    private void refreshVisibleRows()
    {
        float fViewHeight = getViewHeight();
        int nFirst = int.MaxValue;
        int nLast = -1;
        for (int i = 0; i < m_listRowTops.Count; i++)
        {
            float fTop = m_listRowTops[i];
            float fBottom = i + 1 < m_listRowTops.Count ? m_listRowTops[i + 1] : m_fContentHeight;
            if (fBottom > m_fOffset && fTop < m_fOffset + fViewHeight)
            {
                nFirst = Mathf.Min(nFirst, i);
                nLast = i;
            }
        }

        foreach (int nRow in new List<int>(m_dicVisibleCells.Keys))
        {
            if (nRow < nFirst || nRow > nLast)
            {
                recycleCell(nRow);
            }
        }

        for (int nRow = nFirst; nRow <= nLast && m_dataSource != null; nRow++)
        {
            if (m_dicVisibleCells.ContainsKey(nRow))
            {
                continue;
            }
            UITableViewCell cell = m_dataSource.CellForIndex(this, nRow);
            if (cell == null)
            {
                continue;
            }
            placeCell(cell, nRow);
            m_dicVisibleCells[nRow] = cell;
        }

        Vector2 vecOffset = new Vector2(0f, m_fOffset);
        if (m_delegate != null && vecOffset != m_vecNotifiedOffset)
        {
            m_vecNotifiedOffset = vecOffset;
            m_delegate.OnScrollChanged(vecOffset);
        }
    }

    /// <summary>Puts the cell in the content at its row: full width, the row's height, its top at the row's top.</summary>
    private void placeCell(UITableViewCell cell, int nRow)
    {
        RectTransform rtContent = getScrollRect().content;
        Transform tfParent = rtContent != null ? rtContent : transform;
        float fTop = m_listRowTops[nRow];
        float fBottom = nRow + 1 < m_listRowTops.Count ? m_listRowTops[nRow + 1] : m_fContentHeight;
        cell.transform.SetParent(tfParent, false);
        RectTransform rtCell = cell.transform as RectTransform;
        if (rtCell != null)
        {
            rtCell.anchorMin = new Vector2(0f, 1f);
            rtCell.anchorMax = new Vector2(1f, 1f);
            rtCell.pivot = new Vector2(0.5f, 1f);
            rtCell.anchoredPosition = new Vector2(0f, -fTop);
            rtCell.sizeDelta = new Vector2(0f, fBottom - fTop);
        }
        cell.gameObject.SetActive(true);
    }

    /// <summary>Hides the row's cell and keeps it for reuse under its identifier (a cell without one is destroyed).</summary>
    private void recycleCell(int nRow)
    {
        UITableViewCell cell;
        if (!m_dicVisibleCells.TryGetValue(nRow, out cell))
        {
            return;
        }
        m_dicVisibleCells.Remove(nRow);
        if (cell == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(cell.identifier))
        {
            Destroy(cell.gameObject);
            return;
        }
        cell.gameObject.SetActive(false);
        Stack<UITableViewCell> stackCells;
        if (!m_dicReusableCells.TryGetValue(cell.identifier, out stackCells))
        {
            stackCells = new Stack<UITableViewCell>();
            m_dicReusableCells[cell.identifier] = stackCells;
        }
        stackCells.Push(cell);
    }

    private float clampOffset(float fOffset)
    {
        float fMax = Mathf.Max(0f, m_fContentHeight - getViewHeight());
        return Mathf.Clamp(fOffset, 0f, fMax);
    }

    private float getViewHeight()
    {
        ScrollRect scrollRect = getScrollRect();
        RectTransform rtView = scrollRect.viewport != null ? scrollRect.viewport : transform as RectTransform;
        return rtView != null ? rtView.rect.height : 0f;
    }

    private ScrollRect getScrollRect()
    {
        if (m_scrollRect == null)
        {
            m_scrollRect = GetComponent<ScrollRect>();
            if (m_scrollRect == null)
            {
                m_scrollRect = gameObject.AddComponent<ScrollRect>();
            }
        }
        return m_scrollRect;
    }
}
