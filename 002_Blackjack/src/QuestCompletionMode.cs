/// <summary>
/// Quest completion modes: FREE is 0 and SEQUENCE is 1.
/// </summary>
public enum QuestCompletionMode
{
    FREE,
    SEQUENCE,
}
