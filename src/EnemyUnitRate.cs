/// <summary>
/// One kind of enemy in a sub-stage: its index in StuffGenerator's enemy list and its weight
/// among the sub-stage's enemies.
/// </summary>
[System.Serializable]
public class EnemyUnitRate
{
    public int enemyID;
    public int rate = 1;
}
