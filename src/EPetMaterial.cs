/// <summary>
/// What summons a pet; the number is the pet id, so pet 0 costs gold and pets 1 to 5 their
/// material.
/// </summary>
public enum EPetMaterial
{
    GOLD = 0,
    HEADSTONE = 1,
    DOGBONE = 2,
    HOTDOG = 3,
    FIRETAIL = 4,
    ICESTONE = 5
}
