/*
 * Behaves like EnemyProjectile as a pooled shot, with two ways to move. FireOnPlayer sets a
 * rigidbody velocity toward the player, while LookAtPlayer precomputes a fixed-length direction
 * that MoveToPlayer translates along. The player transform is cached in Awake, so ComponentCacher
 * must already hold it by then.
 */
using UnityEngine;
using Gameplay;
namespace Gameplay
{
    public class Enemy5Bullet : Trap
    {

        private Transform trans;

        private Rigidbody2D rigid2D;

        private Transform playerTrans;

        private Vector3 playerDirection;

        [SerializeField] private float speed;

        public Vector3 offsetLocal;

        public Vector3 offsetPlayerTarget = new Vector2(3.5f, 0.7f);

        private const float offsetX = 10f;

        [SerializeField]
        private GameObject visualProjectile;

        [SerializeField]
        private GameObject explose;
        
        protected override void Awake()
        {
            base.Awake();
            trans = transform;
            rigid2D = GetComponent<Rigidbody2D>();
            playerTrans = ComponentCacher.PlayerTrans;
        }

        void Update()
        {
            DeActiveOnPassScreen();
        }

        public void LookAtPlayer()
        {
            trans.position = new Vector3(trans.position.x + offsetLocal.x, trans.position.y + offsetLocal.y, trans.position.z);
            trans.eulerAngles = Vector3.zero;
            // Aim is the player position minus the bullet position plus offsetPlayerTarget, with z
            // dropped; normalizing and scaling by 5 makes its length 5 whatever the distance.
            playerDirection = new Vector3(playerTrans.position.x - trans.position.x + offsetPlayerTarget.x, playerTrans.position.y - trans.position.y + offsetPlayerTarget.y, 0f);
              
            playerDirection = playerDirection.normalized * 5f;

            trans.gameObject.SetActive(true);
            enabled = true;
        }

        private void MoveToPlayer()
        {

            // Translate works in local space, which matches world space here because LookAtPlayer
            // zeroes the rotation; with speed 2 and a 0.02 s frame it moves 5*2*0.02 = 0.2 units.
            trans.Translate(playerDirection * speed * Time.deltaTime);

        }

        private void DeActiveOnPassScreen()
        {
            if(trans.position.x < ComponentCacher.CameraTrans.position.x - offsetX)
            {
                gameObject.SetActive(false);
            }
        }

        public void FireOnPlayer(Vector3 firePos)
        {
            gameObject.SetActive(true);
            // Unlike EnemyProjectile there are no null checks here, so trapBody, impacter,
            // visualProjectile and explose must all be assigned.
            trapBody.EnableSoftBody(true);
            impacter.SetActive(true);
            visualProjectile.SetActive(true);
            explose.SetActive(false);
            trans.position = firePos;
            Vector3 dir = ComponentCacher.PlayerTrans.position - firePos + offsetPlayerTarget;
            rigid2D.velocity = dir * speed;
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
            rigid2D.velocity = Vector2.zero;
            trapBody.EnableSoftBody(false);
            impacter.SetActive(false);
            visualProjectile.SetActive(false);
            explose.SetActive(true);
        }

    }
}
