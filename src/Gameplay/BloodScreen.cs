/*
 * Holds the screen's Image, and for smear screens its RectTransform, and keeps MakeSplash
 * subscribed to the player-hit event while the object exists.
 */
using UnityEngine;
using DG.Tweening;
using Gameplay.Character;
using UnityEngine.UI;

namespace Gameplay
{
    public class BloodScreen : MonoBehaviour
    {
        private RectTransform rectTransform;
        private Image image;
        public bool isSmear;
        public float splashDuration;

        // Use this for initialization
        private void Awake()
        {

            image = GetComponent<Image>();
            if (isSmear == true)
            {
                // Fetched only when isSmear is set, so it stays null on other screens.
                rectTransform = GetComponent<RectTransform>();
            }

            PlayerHealth.playerHit += MakeSplash;
        }

        private void OnDestroy()
        {
            // Removes the handler from the static event so a destroyed screen is not invoked.
            PlayerHealth.playerHit -= MakeSplash;
        }

        public void MakeSplash()
        {
            
        }
    }
}
