namespace Gameplay
{
    /// <summary>
    /// A boss state: Update runs every frame while it is current, GotHit when the boss is hurt.
    /// </summary>
    public interface IBossState
    {
        void Update();
        void GotHit();
    }
}
