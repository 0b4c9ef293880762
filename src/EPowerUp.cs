/// <summary>
/// Power-ups; saved counts, items and data assets store the number, so the order is fixed.
/// </summary>
public enum EPowerUp
{
    PLUSHEALTH,
    MAGNET,
    JETPACK,
    DOUBLEGOLD,
    REDUCECOOLDOWN,
    DOUBLESCORE
}
