/*
 * Controls a rocket that flies straight until its child target finder reports a target, then
 * steers toward that target. It explodes on reaching the target, on impact, when broken, when the
 * target disappears, or when its lifetime runs out. Each explosion hides the visual, widens the
 * impacter box for about one frame, plays a detached particle effect and the impact sound, and
 * switches the object off after a delay. Launch resets all of this so a pooled rocket can be fired
 * again.
 */
using Gameplay.Combat;
using UnityEngine;

namespace Gameplay.Projectile
{
    public class Hero6RocketProjectile : Projectile
    {
        [SerializeField]
        protected Transform visual;

        [SerializeField]
        protected Hero6RocketTargetFinder targetFinder;

        [SerializeField]
        private ParticleSystem fxExplose;

        [SerializeField]
        private Vector2 originSize;

        [SerializeField]
        private Vector2 exploseSize;

        private BoxCollider2D impacterBox;

        [SerializeField]
        private AudioSource sfxFire;

        [SerializeField]
        private AudioSource sfxImpact;

        protected override void Awake()
        {
            base.Awake();
            targetFinder.onTargetFound += OnTargetFound;
            // Detached so the effect plays at the blast point independently of the rocket. It is
            // moved into place at each explosion.
            fxExplose.transform.SetParent(null);
            if (impacter != null)
            {
                // SetImpacterSize relies on this box.
                impacterBox = impacter.GetComponent<BoxCollider2D>();
            }
        }

        protected override void FixedUpdate()
        {
            // Lifetime counts down in fixed steps. For example, 0.5 s at a 0.02 step lasts about
            // 25 physics steps before exploding.
            timeLife -= Time.fixedDeltaTime;
            if (timeLife < 0)
            {
                OnReachTarget();
                return;
            }
            switch (shotType)
            {
                case ShotType.Normal:
                    break;
                case ShotType.Tracking:
                    TargetMove();
                    // Explodes once the rocket is closer to the target than rangeToReachTarget.
                    if (RangeToTarget() < rangeToReachTarget)
                    {
                        OnReachTarget();
                    }
                    break;
                default:
                    break;
            }
        }

        private void OnTargetFound(Transform foundTarget)
        {
            // Locks onto the first target reported. Switching the finder off means later colliders
            // are ignored.
            target = foundTarget;
            shotType = ShotType.Tracking;
            targetFinder.SetActive(false);
        }

        protected override void OnReachTarget()
        {
            visual.gameObject.SetActive(false);
            SetImpacterSize(exploseSize);
            // The impacter stays at explosion size for about one frame and is then switched off.
            Invoke(nameof(DisableImpacter), Time.deltaTime);
            Stop();
            // The delay lets the effect and sound play out. OnBroke uses 1 s instead.
            Invoke(nameof(DisableObject), 1.5f);
            fxExplose.transform.position = transform.position;
            fxExplose.Play();
            // Turning off this component stops FixedUpdate, so the rocket cannot explode a second
            // time.
            enabled = false;
            PlaySfxImpact();
        }

        public override void Launch(Vector3 startPos, Vector2 direction, float speed, float timeLife)
        {
            target = null;
            targetFinder.SetActive(true);
            shotType = ShotType.Normal;
            this.timeLife = timeLife;
            this.speed = speed;
            transform.position = startPos;
            transform.localEulerAngles = Vector3.zero;
            visual.gameObject.SetActive(true);
            enabled = true;
            SetActive(true);
            SetImpacterSize(originSize);
            impacter.SetActive(true);
            rigid2d.velocity = direction * speed;
            // Cancels the pending switch-off from an earlier explosion, so a reused rocket is not
            // disabled mid-flight.
            CancelInvoke(nameof(DisableObject));
            visual.localEulerAngles = Vector3.zero;
            if (stat != null)
            {
                stat.OnEnableComponent();
            }
            PlaySfxFire();
        }

        public override void Launch(Vector3 startPos, Transform target, float speed)
        {
            // The base launch handles the aimed shot. The finder and visual are then re-enabled
            // because an explosion turns them off.
            base.Launch(startPos, target, speed);
            targetFinder.SetActive(true);
            visual.gameObject.SetActive(true);
            PlaySfxFire();
        }

        protected override void OnBroke()
        {
            base.OnBroke();
            visual.gameObject.SetActive(false);
            SetImpacterSize(exploseSize);
            Invoke(nameof(DisableImpacter), Time.deltaTime);
            Stop();
            Invoke(nameof(DisableObject), 1);
            fxExplose.transform.position = transform.position;
            fxExplose.Play();
            enabled = false;
            PlaySfxImpact();
        }

        protected override void TargetMove()
        {
            if (target != null)
            {
                Vector3 deltaVector3 = (target.position - transform.position).normalized;
                // The z of the cross product is positive when the target lies counter-clockwise
                // from the rocket's facing, so the spin turns the rocket toward it. For example,
                // facing right with the target straight above gives z = 1 and full rotateSpeed.
                float cross = Vector3.Cross(transform.right, deltaVector3).z;
                rigid2d.angularVelocity = cross * rotateSpeed;
                // Always flies along the current facing, so the turn bends the path.
                rigid2d.velocity = transform.right * speed;
            }
            else
            {
                // A lost target ends the flight with an explosion.
                OnReachTarget();
            }
        }

        protected override void OnImpact()
        {
            OnReachTarget();
        }

        private void SetImpacterSize(Vector2 sizeVector2)
        {
            impacterBox.size = sizeVector2;
        }

        private void DisableImpacter()
        {
            impacter.SetActive(false);
        }

        private void PlaySfxFire()
        {
            SoundManager.PlaySound(sfxFire);
        }

        private void PlaySfxImpact()
        {
            // Stops the flight sound so it does not overlap the impact sound.
            SoundManager.StopSound(sfxFire);
            SoundManager.PlaySound(sfxImpact);
        }
    }
}
