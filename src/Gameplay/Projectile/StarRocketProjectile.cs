/*
 * Controls a star rocket that explodes on impact, when broken, or when its lifetime ends. Explose
 * switches off the rocket's logic, impacter, soft body and visual, plays a detached effect at the
 * rocket's position and reports that position through onExploseAtPos. It then switches the object
 * off after 1 s. Launch turns the logic and visual back on so a pooled rocket can be reused.
 */
using System;
using UnityEngine;

namespace Gameplay.Projectile
{
    public class StarRocketProjectile : Projectile
    {
        [SerializeField]
        protected GameObject visual;

        /// <summary>
        /// The empty default delegate lets Explose invoke the action without a null check when
        /// nothing is subscribed.
        /// </summary>
        public Action<Vector3> onExploseAtPos = delegate { };

        [SerializeField]
        private ParticleSystem fxExplose;

        [SerializeField]
        private AudioSource sfxFire;

        [SerializeField]
        private AudioSource sfxImpact;

        protected override void Awake()
        {
            base.Awake();
            // Detached so the effect stays at the blast point. It is moved into place at each
            // explosion.
            fxExplose.transform.SetParent(null);
        }

        protected override void OnImpact()
        {
            Explose();
        }

        protected override void OnBroke()
        {
            Explose();
        }

        private void Explose()
        {
            // Disabling the component first stops further updates while the explosion plays.
            enabled = false;

            if (impacter != null)
            {
                impacter.SetActive(false);
            }

            if (body != null)
            {
                body.EnableSoftBody(false);
            }

            visual.SetActive(false);

            fxExplose.transform.position = transform.position;
            fxExplose.Play();
            // Subscribers receive the blast position, which Hero6StarRocketSkill uses to spawn its
            // fragment ring.
            onExploseAtPos(transform.position);
            PlaySfxImpact();
            Invoke(nameof(DisableObject), 1);
        }

        public override void Launch(Vector3 startPos, Vector2 direction, float speed, float timeLife)
        {
            // Re-enabled before the base launch so the rocket is live again after an earlier
            // explosion.
            enabled = true;
            visual.SetActive(true);
            base.Launch(startPos, direction, speed, timeLife);
            if (stat != null)
            {
                stat.OnEnableComponent();
            }
            PlaySfxFire();
        }

        protected override void OnTimeLifeOver()
        {
            Explose();
        }

        private void PlaySfxFire()
        {
            SoundManager.PlaySound(sfxFire);
        }

        private void PlaySfxImpact()
        {
            SoundManager.StopSound(sfxFire);
            SoundManager.PlaySound(sfxImpact);
        }
    }
}
