using Gameplay.Character;
using Gameplay.Combat;
using UnityEngine;

namespace Gameplay.Projectile
{
    /// <summary>
    /// Base of the hero's pooled shots. A shot flies straight (Normal) or steers at a target
    /// (Tracking) each physics step until its time life runs out or it reaches the target; then
    /// it is hidden and free for the pool again. Its impacter deals the damage; a shot with a
    /// stat and a body can itself be hit and broken, as a trap can.
    /// </summary>
    public class Projectile : MonoBehaviour, IImpactableObject
    {
        public enum ShotType
        {
            Normal,
            Tracking
        }

        [SerializeField] protected SkillImpacter impacter;
        [SerializeField] protected TrapStat stat;
        [SerializeField] protected TrapBody body;
        [SerializeField] protected float rangeToReachTarget = 0.5f;
        [SerializeField] protected float rotateSpeed = 200f;

        protected Rigidbody2D rigid2d;
        protected ShotType shotType;
        protected Transform target;
        protected float speed;
        protected float timeLife;
        private Vector2 direction;

        protected virtual void Awake()
        {
            rigid2d = GetComponent<Rigidbody2D>();
            if (stat != null)
            {
                stat.onBroke += OnBroke;
            }

            if (impacter != null)
            {
                impacter.onImpact += OnImpact;
            }

            if (body != null)
            {
                DefinedImpactableObject.DefineImpactableObject(body.SoftBody, this);
            }
        }

        protected virtual void OnDestroy()
        {
            if (body != null)
            {
                DefinedImpactableObject.RemoveImpactableObject(body.SoftBody);
            }
        }

        protected virtual void FixedUpdate()
        {
            timeLife -= Time.fixedDeltaTime;
            if (timeLife < 0)
            {
                OnTimeLifeOver();
                return;
            }

            switch (shotType)
            {
                case ShotType.Normal:
                    DirectionMove();
                    break;
                case ShotType.Tracking:
                    TargetMove();
                    if (RangeToTarget() < rangeToReachTarget)
                    {
                        OnReachTarget();
                    }
                    break;
            }
        }

        /// <summary>
        /// A straight shot from startPos along direction, hidden after timeLife seconds. The
        /// facing is left as SetAngle put it.
        /// </summary>
        public virtual void Launch(Vector3 startPos, Vector2 direction, float speed, float timeLife)
        {
            this.direction = direction.normalized;
            this.speed = speed;
            this.timeLife = timeLife;
            target = null;
            shotType = ShotType.Normal;
            Activate(startPos);
            rigid2d.velocity = this.direction * speed;
        }

        /// <summary>
        /// A shot that steers at target; it lives until it reaches it.
        /// </summary>
        public virtual void Launch(Vector3 startPos, Transform target, float speed)
        {
            this.target = target;
            this.speed = speed;
            timeLife = float.PositiveInfinity;
            shotType = ShotType.Tracking;
            Activate(startPos);
            TargetMove();
        }

        private void Activate(Vector3 startPos)
        {
            transform.position = startPos;
            enabled = true;
            SetActive(true);
            if (impacter != null)
            {
                impacter.SetActive(true);
            }

            if (body != null)
            {
                body.EnableSoftBody(true);
            }
        }

        /// <summary>
        /// Keeps the launch velocity, so a body with gravity still flies straight.
        /// </summary>
        protected virtual void DirectionMove()
        {
            rigid2d.velocity = direction * speed;
        }

        protected virtual void TargetMove()
        {
            if (target == null)
            {
                OnReachTarget();
                return;
            }

            rigid2d.velocity = ((Vector2)(target.position - transform.position)).normalized * speed;
        }

        protected float RangeToTarget()
        {
            if (target == null)
            {
                return float.PositiveInfinity;
            }

            return ((Vector2)(target.position - transform.position)).magnitude;
        }

        /// <summary>
        /// The impacter touched something; a plain shot flies on through it.
        /// </summary>
        protected virtual void OnImpact()
        {
        }

        /// <summary>
        /// Something broke the shot through its stat; subclasses explode.
        /// </summary>
        protected virtual void OnBroke()
        {
        }

        protected virtual void OnTimeLifeOver()
        {
            DisableObject();
        }

        protected virtual void OnReachTarget()
        {
            DisableObject();
        }

        public void SetAngle(Vector3 angle)
        {
            transform.eulerAngles = angle;
        }

        public void Stop()
        {
            rigid2d.velocity = Vector2.zero;
            rigid2d.angularVelocity = 0;
        }

        public void DisableObject()
        {
            Stop();
            SetActive(false);
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// An active shot is in flight or still exploding; the pools reuse inactive ones.
        /// </summary>
        public bool IsActive()
        {
            return gameObject.activeInHierarchy;
        }

        public ICharacter CharacterComponents
        {
            get { return null; }
        }

        public IBodyComponent Body
        {
            get { return body; }
        }

        public IStatComponent Stat
        {
            get { return stat; }
        }
    }
}
