/*
 * Broadcasts item pickups through one static event that carries the item kind and its bonus value,
 * then plays a pickup sound chosen by kind. Listeners apply the item's effect.
 */
using UnityEngine;

namespace Gameplay
{
    public enum EGameplayItem
    {
        NONE,
        GOLD,
        DUALSCORE,
        DUALGOLD,
        STAMINA,
        MAGNET,
        PLUSHEALTH,
        FIRETAIL,
        ICESTONE,
        HEADSTONE,
        HOTDOG,
        DOGBONE,
        PACKGOLD,
        CHARACTERSKILL
    }

    /// <summary>
    /// Miêu tả các item khi ăn sẽ ảnh hưởng xuống player như thế nào.
    /// Ví dụ ăn gold sẽ làm tăng current score chẳng hạn.
    /// </summary>
    public class GameplayItem : MonoBehaviour
    {
        /// <summary>
        /// Subscribers receive the picked item kind and this instance's bonusValue. They decide
        /// what the pickup does to the player.
        /// </summary>
        public delegate void GotItem(EGameplayItem item, float value);
        public static event GotItem gotItem;

        public EGameplayItem gameplayItem;
        public float bonusValue = 1f;

        public void InvokeGotItemEvent()
        {
            // With no subscribers, nothing is raised and no sound plays either.
            if (gotItem != null)
            {
                gotItem(gameplayItem, bonusValue);

                // Only the listed kinds make a sound. GOLD uses the gold sound with argument 0,
                // and the power-up kinds share the item sound. NONE, HEADSTONE, HOTDOG, DOGBONE,
                // PACKGOLD and CHARACTERSKILL stay silent.
                switch (gameplayItem)
                {
                    case EGameplayItem.GOLD:
                        SoundManager.Instance.MakeSFXGoldSound(0);
                        break;
                    case EGameplayItem.DUALSCORE:
                    case EGameplayItem.DUALGOLD:
                    case EGameplayItem.STAMINA:
                    case EGameplayItem.MAGNET:
                    case EGameplayItem.PLUSHEALTH:
                    case EGameplayItem.FIRETAIL:
                    case EGameplayItem.ICESTONE:
                        SoundManager.Instance.MakeSFXItemSound();
                        break;
                }
            }
        }
    }
}
