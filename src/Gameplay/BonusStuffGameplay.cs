using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public enum BonusStuff
    {
        COIN
    }

    /// <summary>
    /// One reward: what it is and how much.
    /// </summary>
    [System.Serializable]
    public class BonusUnit
    {
        public BonusStuff bonusThing;
        public int bonusValue;
    }

    /// <summary>
    /// The rewards an enemy or a trap gives when it is beaten, announced to the score keeper with
    /// the place where they were won.
    /// </summary>
    public class BonusStuffGameplay : MonoBehaviour
    {
        public delegate void PlusTheBonus(BonusUnit unit, Vector3 position);
        public static event PlusTheBonus plusTheBonus;

        public List<BonusUnit> listBonus = new List<BonusUnit>();

        public void PlusAllBonus()
        {
            for (int i = 0; i < listBonus.Count; i++)
            {
                if (plusTheBonus != null) plusTheBonus(listBonus[i], transform.position);
            }
        }

        /// <summary>
        /// The listener shows the points at the given place, so this is the same announcement.
        /// </summary>
        public void BonusNShowTextMesh()
        {
            PlusAllBonus();
        }
    }
}
