/*
 * Drives a pooled enemy shot that flies toward the player and explodes on contact. FireOnPlayer
 * restores the body, impact and visual children and sets the velocity once. Update only hides the
 * shot after it falls behind the camera. The Trap overrides OnImpact and OnBroke both end in
 * BrokeOnImpact, which stops the shot and shows the explosion.
 */
using UnityEngine;
using Gameplay;
using Common.Pooling;
namespace Gameplay.Combat
{
    public class EnemyProjectile : Trap
    {

        protected Transform trans;

        protected Rigidbody2D rigid2D;

        protected const float offsetX = 10f;

        [SerializeField]
        protected GameObject visualProjectile;

        [SerializeField]
        protected GameObject explose;

        public Vector3 offsetPlayerTarget = new Vector2(3.5f, 0.7f);

        [SerializeField]
        protected bool isLookAtTarget;

        [SerializeField]
        protected float speed = 1.5f;

        protected override void Awake()
        {
            base.Awake();
            trans = transform;
            rigid2D = GetComponent<Rigidbody2D>();
        }

        void Update()
        {
            DeActiveOnPassScreen();
        }

        public void LookAtTarget(Vector3 targetPosition) { }

        private void DeActiveOnPassScreen()
        {
            // Hides the shot once it is more than offsetX (10) units left of the camera; for
            // example, with the camera at x=50, anything below x=40 is deactivated.
            if (trans.position.x < ComponentCacher.CameraTrans.position.x - offsetX)
            {
                gameObject.SetActive(false);
            }
        }

        public void FireOnPlayer(Vector3 firePos)
        {
            gameObject.SetActive(true);
            if(trapBody != null)
            {
                trapBody.SetActive(true);
            }

            if(impacter != null)
            {
                impacter.SetActive(true);
            }

            if(visualProjectile != null)
            {
                visualProjectile.SetActive(true);
            }

            if (explose != null)
            {
                explose.SetActive(false);
            }
            
            trans.position = firePos;
            
            // The aim is not normalized, so speed grows with distance. Player (5,0), fire point
            // (10,2) and offset (3.5,0.7) give (-1.5,-1.3), and times speed 1.5 that is a velocity
            // of (-2.25,-1.95).
            Vector3 dir = ComponentCacher.PlayerTrans.position - firePos + offsetPlayerTarget;
            
            rigid2D.velocity = dir * speed;
            
            if (isLookAtTarget)
                LookAtTarget(ComponentCacher.PlayerTrans.position);
        }


        protected override void OnBroke()
        {
            base.OnBroke();
            BrokeOnImpact();
        }

        protected override void OnImpact()
        {
            BrokeOnImpact();
        }

        private void BrokeOnImpact()
        {
            // Zeroing velocity keeps the explosion where the hit happened; FireOnPlayer reverses
            // every toggle here when the object is fired again.
            rigid2D.velocity = Vector2.zero;
            if (trapBody != null)
            {
                trapBody.SetActive(false);
            }
            if(impacter != null)
            {
                impacter.SetActive(false);
            }
            if (visualProjectile != null)
            {
                visualProjectile.SetActive(false);
            }
            if (explose != null)
            {
                explose.SetActive(true);
            }
        }

    }
}
