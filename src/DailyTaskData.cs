/// <summary>
/// The definition of one daily task, read from Resources/DailyTasks: the text shown, how many
/// times it must be done in a day, and the reward shown beside it.
/// </summary>
public class DailyTaskData
{
    public string title;
    public int conditionValue;
    public int rewardValue;
}
