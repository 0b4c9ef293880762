/*
 * Event struct asking the leaderboard panel to refresh, with a flag saying whether next-page data
 * is being added.
 */
namespace GameEvents
{
    public struct LBEventRefreshPanel
    {
        public  bool IsAddNextPageData;

        public LBEventRefreshPanel(bool isAddNextPageData)
        {
            IsAddNextPageData = isAddNextPageData;
        }
    }
}
