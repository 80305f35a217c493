// Stand-in for the UITableView plugin: what a table asks of its data source (how many rows, and the cell of a row).
public interface UITableViewDataSource
{
    UITableViewCell CellForIndex(UITableView tableView, int index);

    uint NumberOfCells(UITableView tableView);
}
