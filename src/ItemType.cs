/// <summary>
/// Kind of a reward item, stored by number in the data assets (Asset is 0).
/// </summary>
public enum ItemType
{
    Asset = 0,
    PowerUp,
    Gem
}
