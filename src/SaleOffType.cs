/// <summary>
/// Packs of the sale-off panel; HEROn unlocks hero n-1.
/// </summary>
public enum SaleOffType
{
    HERO2,
    HERO3,
    HERO4,
    HERO5,
    HERO6,
    GOLD,
    STAMINA
}
