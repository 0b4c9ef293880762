/*
 * Helicopter projectile whose FixedUpdate only checks height and does not move it. Both impact and
 * falling below ground height deactivate it and tell the helicopter the position, so an explosion
 * is shown there.
 */
using UnityEngine;

namespace Gameplay.Projectile
{
    public class HelicopterProjectile : Projectile
    {
        private CaptainHelicopter helicopter;

        public void Init(CaptainHelicopter helicopter)
        {
            // Must be called before impact or lifetime end, since both call back into this
            // helicopter.
            this.helicopter = helicopter;
        }

        protected override void FixedUpdate()
        {
            DirectionMove();
        }

        protected override void DirectionMove()
        {
            // Dropping below the ground height counts as the end of the projectile's life.
            if (transform.position.y < Ground.groundHeight)
            {
                OnTimeLifeOver();
            }
        }

        protected override void OnImpact()
        {
            SetActive(false);
            helicopter.OnProjectileHitGround(transform.position);
        }

        protected override void OnTimeLifeOver()
        {
            SetActive(false);
            helicopter.OnProjectileHitGround(transform.position);
        }
    }
}
