using System.Collections.Generic;

/// <summary>
/// The ad kinds to try for one ad slot, best first, each with the grades it may show.
/// </summary>
public class SaAdPolicy
{
    public List<ADMgr.AdType> sortedAdTypes = new List<ADMgr.AdType>();
    public List<ADMgr.AdGrade> sortedAdGrades = new List<ADMgr.AdGrade>();
}
