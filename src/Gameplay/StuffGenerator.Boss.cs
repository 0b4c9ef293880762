using UnityEngine;

namespace Gameplay
{
    public partial class StuffGenerator
    {
        /// <summary>
        /// The boss finds its states and transform here, before its OnEnable makes it appear.
        /// </summary>
        partial void SetUpBoss(GameObject boss)
        {
            boss.GetComponent<BossController>().CacheComponent();
            boss.GetComponent<BossHealth>().CacheComponent();
        }
    }
}
