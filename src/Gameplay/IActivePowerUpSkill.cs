namespace Gameplay
{
    /// <summary>
    /// Marks a power-up that starts by itself when the run starts instead of from a button.
    /// </summary>
    public interface IActivePowerUpSkill
    {
    }
}
