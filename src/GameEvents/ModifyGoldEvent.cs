/*
 * Event class with no fields; it signals through its type alone.
 */
namespace GameEvents
{
    public class ModifyGoldEvent
    {
      
    }
}
