/*
 * Serializable wrapper holding a list of IAPData entries, starting empty.
 */
using System.Collections.Generic;

[System.Serializable]
public class AllIAPDatas
{
    public List<IAPData> datas = new List<IAPData>();
}
