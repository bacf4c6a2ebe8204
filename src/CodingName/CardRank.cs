// カードのランク（ConstCardData.nRank）
public enum CardRank
{
    /// <summary>
    /// Ranks run 1 to 7 with no gaps, and 0 matches none of them.
    /// </summary>
    COMMON = 1,
    UNCOMMON = 2,
    RARE = 3,
    SUPERRARE = 4,
    TREASURE = 5,
    HONOR = 6,
    ULTRARARE = 7,
}
