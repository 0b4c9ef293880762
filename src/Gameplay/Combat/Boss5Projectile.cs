/*
 * A boss projectile that shows a random sprite each time it is enabled and flies at the player's
 * position when fired. It runs a caller-supplied callback when it hits.
 */
using UnityEngine;

namespace Gameplay.Combat
{
    public class Boss5Projectile : EnemyProjectile
    {
        [SerializeField]
        private Sprite[] visualSprite = null;
        
        private SpriteRenderer spriteRenderer = null;
        private System.Action onImpact;

        public Boss5Projectile()
        {
            // Starts as an empty delegate, so a hit before the first FireOnPlayer call does
            // nothing.
            onImpact = ()=> { };
        }

        protected override void Awake()
        {
            base.Awake();
            // This must run before SetRandomVisual, because that method writes through this cached
            // renderer. visualSprite must hold at least one sprite.
            spriteRenderer = visualProjectile.GetComponent<SpriteRenderer>();
        }
        private void OnEnable()
        {
            SetRandomVisual();
        }
        private void SetRandomVisual()
        {
            spriteRenderer.sprite = visualSprite[Random.Range(0, visualSprite.Length)];
        }

        protected override void OnImpact()
        {
            // If FireOnPlayer was given a null action, this null check skips the call.
            if (onImpact != null)
                onImpact();
        }

        public void FireOnPlayer(Vector3 firePos, System.Action onImpactAction)
        {
            // The object is enabled before the callback is stored, so OnEnable picks the sprite
            // first.
            gameObject.SetActive(true);
            if (trapBody != null) trapBody.SetActive(true);
            if (impacter != null) impacter.SetActive(true);
            if (visualProjectile != null) visualProjectile.SetActive(true);
            if (explose != null) explose.SetActive(false);

            trans.position = firePos;
            // The direction is not normalized, so speed grows with distance. For a player 4 units
            // away and speed 2, the projectile moves at about 8 units per second.
            Vector3 direction = ComponentCacher.PlayerTrans.position - firePos + offsetPlayerTarget;
            rigid2D.velocity = direction * speed;
            if (isLookAtTarget) LookAtTarget(ComponentCacher.PlayerTrans.position);
            onImpact = onImpactAction;
        }
    }
}
