/*
 * Event struct carrying a 64-bit score value to push to the leaderboard.
 */
namespace GameEvents
{
    public struct LBEventPushUserScore
    {
        public long score;

        public LBEventPushUserScore(long score)
        {
            this.score = score;
        }
    }
}
