/*
 * Event payload carrying the text of a message popup to show.
 */
using UI.Common.Popups;

namespace Assets.Scripts.GameEvents
{
    public class ShowMessagepopup
    {
        public string message;
        public ShowMessagepopup(string message)
        {
            this.message = message;
        }
    }
}
