// Stand-in for the UITableView plugin: a vertical list that shows only the rows in its view, with cells reused by identifier.
using System.Collections.Generic;
using UnityEngine;

public class UITableView : MonoBehaviour
{
    private UITableViewDataSource m_dataSource;
    private UITableViewDelegate m_delegate;
    private bool m_bLoaded;
    private float m_fOffset;
    private Vector2 m_vecNotifiedOffset = new Vector2(float.NaN, float.NaN);

    // The top of each row in the list, and the list's height below the last row.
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

    void Start()
    {
        if (!m_bLoaded)
        {
            reloadData();
        }
    }

    /// <summary>Scrolls so that the list's point offset.y (from its top) is at the top of the view.</summary>
    public void ScrollToOffset(Vector2 offset)
    {
        if (!m_bLoaded)
        {
            reloadData();
        }
        m_fOffset = clampOffset(offset.y);
        refreshVisibleRows();
    }

    /// <summary>A cell kept for reuse with this identifier, or null when none is free.</summary>
    public UITableViewCell DequeueReusableCellWithIdentifier(string identifier)
    {
        Stack<UITableViewCell> stackCells;
        if (!m_dicReusableCells.TryGetValue(identifier, out stackCells) || stackCells.Count == 0)
        {
            return null;
        }
        return stackCells.Pop();
    }

    /// <summary>Asks the data source for the rows and their heights, and shows the rows in view.</summary>
    private void reloadData()
    {
        m_bLoaded = true;
        m_listRowTops.Clear();
        m_fContentHeight = 0f;
        int nCount = (int)m_dataSource.NumberOfCells(this);
        for (int i = 0; i < nCount; i++)
        {
            m_listRowTops.Add(m_fContentHeight);
            m_fContentHeight += Mathf.Max(0f, m_delegate.HeightForIndex(this, i));
        }
        m_fOffset = clampOffset(m_fOffset);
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
            if (rowBottom(i) > m_fOffset && m_listRowTops[i] < m_fOffset + fViewHeight)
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

        for (int nRow = nFirst; nRow <= nLast; nRow++)
        {
            if (!m_dicVisibleCells.ContainsKey(nRow))
            {
                UITableViewCell cell = m_dataSource.CellForIndex(this, nRow);
                placeCell(cell, nRow);
                m_dicVisibleCells[nRow] = cell;
            }
        }

        Vector2 vecOffset = new Vector2(0f, m_fOffset);
        if (vecOffset != m_vecNotifiedOffset)
        {
            m_vecNotifiedOffset = vecOffset;
            m_delegate.OnScrollChanged(vecOffset);
        }
    }

    private float rowBottom(int nRow)
    {
        return nRow + 1 < m_listRowTops.Count ? m_listRowTops[nRow + 1] : m_fContentHeight;
    }

    /// <summary>Puts the cell in the list at its row: full width, the row's height, its top at the row's top.</summary>
    private void placeCell(UITableViewCell cell, int nRow)
    {
        float fTop = m_listRowTops[nRow];
        cell.transform.SetParent(transform, false);
        RectTransform rtCell = (RectTransform)cell.transform;
        rtCell.anchorMin = new Vector2(0f, 1f);
        rtCell.anchorMax = new Vector2(1f, 1f);
        rtCell.pivot = new Vector2(0.5f, 1f);
        rtCell.anchoredPosition = new Vector2(0f, -fTop);
        rtCell.sizeDelta = new Vector2(0f, rowBottom(nRow) - fTop);
        cell.gameObject.SetActive(true);
    }

    /// <summary>Hides the row's cell and keeps it for reuse under its identifier.</summary>
    private void recycleCell(int nRow)
    {
        UITableViewCell cell = m_dicVisibleCells[nRow];
        m_dicVisibleCells.Remove(nRow);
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
        return ((RectTransform)transform).rect.height;
    }
}
