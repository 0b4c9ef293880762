namespace GameEvent.Contracts
{
    /// <summary>
    /// Marks an event sent through EventDispatcher.
    /// </summary>
    public interface IGameEvent
    {
    }
}
