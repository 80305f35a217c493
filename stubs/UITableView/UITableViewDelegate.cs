// Stand-in for the UITableView plugin: what a table asks of its delegate (row heights) and tells it (scrolling).
using UnityEngine;

public interface UITableViewDelegate
{
    float HeightForIndex(UITableView tableView, int index);

    void OnScrollChanged(Vector2 pos);
}
