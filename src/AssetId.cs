/// <summary>
/// Currencies and pet materials. Saved items and data assets store the number, so the order is
/// fixed: GOLD_ID is 0 (SpinWheel swaps in asset 0 as 500 gold) and CHIP_ID and GEM_ID, the later
/// [OptionalField] assets of PlayerInGameAsset, come last.
/// </summary>
public enum AssetId
{
    GOLD_ID,
    STAMINA_ID,
    DOGBONE_ID,
    FIRETAIL_ID,
    HEADSTONE_ID,
    HOTDOG_ID,
    ICESTONE_ID,
    CHIP_ID,
    GEM_ID
}
