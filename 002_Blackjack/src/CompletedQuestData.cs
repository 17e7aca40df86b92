/// <summary>
/// Pairs a finished quest with the completed and total quest counts.
/// </summary>
public class CompletedQuestData
{
    public Quest Quest;
    public int TotalQuests;
    public int TotalCompletedQuests;
}
