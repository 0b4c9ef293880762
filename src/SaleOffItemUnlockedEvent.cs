/*
 * Empty marker event that is dispatched after a sale pack purchase succeeds.
 */
using GameEvent.Contracts;

public class SaleOffItemUnlockedEvent : IGameEvent
{
   
}
