// Stand-in for the UITableView plugin: a row's cell, reused by the table for rows of the same identifier.
using UnityEngine;

public class UITableViewCell : MonoBehaviour
{
    /// <summary>Cells with the same identifier are interchangeable; the table keeps them for reuse.</summary>
    public string identifier;
}
