namespace Gameplay
{
    /// <summary>
    /// One state of a pet; CompanionController runs it every frame.
    /// </summary>
    public interface ICompanionState
    {
        void Update();
    }
}
