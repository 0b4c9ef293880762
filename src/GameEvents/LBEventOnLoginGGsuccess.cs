/*
 * Event struct raised with the signed-in user's LBPlayerData after a successful login.
 */
using LeaderBoardSystem.Models;

namespace GameEvents
{
    public struct LBEventOnLoginGGsuccess
    {
        public LBPlayerData UserData;

        public LBEventOnLoginGGsuccess(LBPlayerData userData)
        {
            UserData = userData;
        }
    }
}
