/// <summary>
/// Daily quest identifiers, implicitly numbered 0 to 25 in declaration order. Inserting or
/// reordering members shifts every number after that point, so a quest kept as a number would then
/// read back as a different quest.
/// </summary>
public enum QuestId
{
    PLAY_TEN_HANDS,
    PLAY_TWENTY_FIVE_HANDS,
    PLAY_FIFTY_HANDS,
    GET_BLACKJACK,
    GET_THREE_BLACKJACK,
    GET_TWENTY_ONE,
    GET_TWENTY_ONE_TWICE,
    THREE_WINS_IN_A_ROW,
    FOUR_WINS_IN_A_ROW,
    FIVE_WINS_IN_A_ROW,
    TWENTY_FIVE_WINS,
    WIN_SPLIT,
    WIN_DOUBLE_FIVE_TIMES,
    COLLECT_THREE_BONUS,
    GET_ONE_THOUSAND_CHIPS_MONTE_VIDEO,
    GET_TWO_THOUSAND_CHIPS_CARIBBEAN,
    GET_FIVE_THOUSAND_CHIPS_SINGAPORE,
    PAY_THREE_INSURANCES,
    WIN_MAXIMUM_BET,
    PLAY_CARIBBEAN_CASINO,
    PLAY_SINGAPORE_CASINO,
    PLAY_MONACO_CASINO,
    PLAY_MACAO_CASINO,
    WIN_DOUBLE_WITH_NINE,
    WIN_DOUBLE_WITH_TEN,
    SPLIT_THREE_TIMES
}
