/*
 * Healing skill that restores 1 health, starts its cooldown display and plays effect and sound.
 */
using UnityEngine;

namespace Gameplay
{
    public class CaptainRegen : CharacterSkill
    {
        [SerializeField] private ParticleSystem fxHeal;

        protected override void OnTriggerSkill()
        {
            if (IsAvailable())
            {
                isReady = false;
                ShowCooldownUI();
                playerComponents.Stat.GetHealth(1);
                fxHeal.Play();
                PlayMainSound();
            }
        }
    }
}
