/*
 * Runs a reusable enemy character's life. OnEnable resets its flags, and Update hides it once it
 * scrolls behind the camera. Running out of health grants the bonus and then calls Die, which
 * plays a death animation, raises the static enemyKilled event and plays sound and vibration. The
 * enemy also hides itself when the game enters the portal state.
 */
using UnityEngine;
using Common;
using Gameplay.Character;
using UnityEngine.Events;
using Common.Pooling;

namespace Gameplay
{
    public class EnemyController : Character.Character
    {
        private bool dead = false;

        private bool canAttack = true;

        private BonusStuffGameplay bonusStuff;

        [SerializeField] private Animator anim;

        private Transform trans;

        private StuffGenerator stuffGenerator;

        public UnityEvent[] initedEvent;

        public static event EnemyKilled enemyKilled;

        public GameObject bloodEffect, hardBloodEffect;

        [SerializeField] private ObjectPoolItem bloodItem, hardBloodItem;

        private const float offsetX = 10f;

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(this.gameObject);
            bonusStuff = GetComponent<BonusStuffGameplay>();
            // Off-screen checks use the body's pivot rather than this object's own transform.
            trans = body.BodyPivot;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            dead = false;
            canAttack = true;
        }

        void Update()
        {
            DeActiveOnPassScreen();
        }

        private void DeActiveOnPassScreen()
        {
            if(trans.position.x < ComponentCacher.CameraTrans.position.x - offsetX)
            {
                gameObject.SetActive(false);
            }
        }

        protected override void OnGameStateChanged(GameState state)
        {
            base.OnGameStateChanged(state);
            if(state == GameState.COMEINPORTAL)
            {
                gameObject.SetActive(false);
            }
        }

        #region Combat
        public void Attack()
        {

            // canAttack is only set back in OnEnable, so each activation attacks at most once.
            if(canAttack)
            {
                anim.SetTrigger(HashAnim.atkHashAnim);
                canAttack = false;
            }
        }

        public void Die()
        {
            // The dead flag makes repeated calls do nothing, so the kill event, sound and
            // vibration fire once per activation.
            if (dead) return;
            // The death animation follows the player's last blade value; all three cases set the
            // same trigger, and any other value sets none.
            switch (StickmanController.BladeNumber)
            {
                case 1:
                    anim.SetTrigger(HashAnim.die2HashAnim);
                    break;
                case 2:
                    anim.SetTrigger(HashAnim.die2HashAnim);
                    break;
                case 3:
                    anim.SetTrigger(HashAnim.die2HashAnim);
                    break;
            }

            dead = true;
            canAttack = false;
            
            if (enemyKilled != null)
            {
                enemyKilled();
            }

            SoundManager.Instance.MakeSFXEnemySound(1);
            SoundManager.Vibrate();
        }

        public void MakeBloodEffect()
        {
            // Strike hits (BladeNumber set to 3 or more) draw from the heavier blood pool; the
            // effect is placed at the body center.
            GameObject go = ObjectPooler.Instance.GetPooledObject(!StickmanController.isStrikeHit ? bloodItem : hardBloodItem);
            if(go != null)
            {
                go.transform.position = body.BodyCenter.position;
                go.SetActive(true);
            }
        }

        protected override void OnRunOutOfHealth()
        {
            bonusStuff.BonusNShowTextMesh();
            Die();
        }
        #endregion

        public delegate void EnemyKilled();
    }
}
