/// <summary>
/// Kind of a reward item. Asset must be 0: Item.GetId reads the asset id only for type 0.
/// </summary>
public enum ItemType
{
    Asset = 0,
    PowerUp,
    Gem
}
