/*
 * Runs a boss as a state machine: Update forwards each frame to currentState, and every transition
 * just points currentState at one of the state objects built once in CacheComponent. Appear,
 * called from OnEnable, uses trans and appearState, which CacheComponent sets. StartBattle resumes
 * the game, shows the health bar, switches to idle and starts the attack coroutine. Running out of
 * health stops all coroutines and enters the gonna-die state, whose movement later starts
 * DeplayExplose. Game state events switch the soft body on or off and track whether the player is
 * alive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Gameplay.Character;
using UnityEngine;

namespace Gameplay
{
    public class BossController : Character.Character
    {
        public int bossID;
        /// <summary>
        /// Attacks run by GeneralAttack, each started as a coroutine on this component, so
        /// StopAllCoroutines here also ends them.
        /// </summary>
        public List<BossAttack> bossAttack;
        public bool randomBehavior;
        [HideInInspector] public Transform trans;

        public BossSpeed moveSpeed;
        /// <summary>
        /// x and y are the min and max passed to Random.Range for the idle target's local x;
        /// idleYArea does the same for local y.
        /// </summary>
        public Vector2 idleXArea;
        public Vector2 idleYArea;

        /// <summary>
        /// Cleared on LOSE and set on START; GeneralAttack waits while it is false.
        /// </summary>
        [HideInInspector] public bool isPlayerAlive = true;

        [HideInInspector] public Vector3 localIdlePosition;
        /// <summary>
        /// Unnormalized offset from the current local position to the idle target, so idle speed
        /// grows with the distance to the target.
        /// </summary>
        [HideInInspector] public Vector3 moveDirection;

        //boss properties
        private bool canBeHit = true;

        [HideInInspector] public BossHealth bossHealth;
        [HideInInspector] public Animator anim;

        /// <summary>
        /// GeneralAttack waits for this to be false before starting each attack; Appear resets it.
        /// </summary>
        [HideInInspector] public bool isAttacking;

        [HideInInspector] public Transform playerTrans;
        [HideInInspector] public Transform transCam;

        private GameStateManager gameStateManager;

        //states
        public IBossState currentState;

        public BossAccostState accostState;
        public BossBackwardState backwardState;
        public BossAppearState appearState;
        public BossIdleState idleState;
        public BossNoneState noneState;
        public BossDieState dieState;
        public BossGonnaDieState gonnaDieState;

        protected override void OnEnable()
        {
            base.OnEnable();

            // Fetched on every enable, so a boss taken from the pool picks up the current camera
            // and player.
            transCam = ComponentCacher.CameraTrans;
            playerTrans = ComponentCacher.PlayerTrans;
            Appear();
        }

        public void Appear()
        {
            body.EnableSoftBody(false);

            // Parenting to the camera makes (12, 0, 10) an offset in front of the camera, wherever
            // the camera is.
            trans.parent = transCam;
            trans.localPosition = new Vector3(12, 0, 10);
            currentState = appearState;

            isAttacking = false;
            // Resets any earlier SetBossCanBeHit(false) so a reused boss takes hits again.
            canBeHit = true;
        }

        //method
        void Update()
        {
            // currentState must already be set by Appear or CacheComponent, or this throws.
            currentState.Update();
        }

        public void CacheComponent()
        {
            anim = GetComponentInChildren<Animator>();
            trans = transform;
            bossHealth = GetComponent<BossHealth>();
            gameStateManager = ComponentCacher.Instance.GameStateManager;

            // Each state keeps a reference to this controller; transitions reuse these instances
            // and allocate nothing.
            accostState = new BossAccostState(this);
            backwardState = new BossBackwardState(this);
            appearState = new BossAppearState(this);
            noneState = new BossNoneState(this);
            idleState = new BossIdleState(this);
            dieState = new BossDieState(this);
            gonnaDieState = new BossGonnaDieState(this);

            transCam = ComponentCacher.CameraTrans;
            // With no cached player transform, the boss is placed at the camera's x and y with z 0
            // and goes straight to idle.
            if (playerTrans == null)
            {
                trans.position = new Vector3(transCam.position.x, transCam.position.y, 0);
                currentState = idleState;
            }
        }

        public void ToNoneState()
        {
            currentState = noneState;
        }

        public void ToIdleState()
        {
            currentState = idleState;
        }

        public void SetNewIdlePosition()
        {
            // Example: idleXArea (4, 8) and idleYArea (-2, 2) can give a target of (6.3, 1.1, z),
            // keeping the current local z.
            localIdlePosition = new Vector3(UnityEngine.Random.Range(idleXArea.x, idleXArea.y), UnityEngine.Random.Range(idleYArea.x, idleYArea.y), trans.localPosition.z);
            // z is 0 so idle motion stays in the x/y plane.
            moveDirection = new Vector3(localIdlePosition.x - trans.localPosition.x, localIdlePosition.y - trans.localPosition.y, 0);
        }

        public void StartBattle()
        {
            // RESUME goes out first, which also turns the soft body on through OnGameStateChanged.
            gameStateManager.InvokeGameStateEvent(GameState.RESUME);
            bossHealth.SetActiveHealthBar();
            ToIdleState();

            StartCoroutine(GeneralAttack());
        }

        protected override void OnGetDamaged()
        {
            // When hits are blocked nothing reacts; otherwise the current state chooses the
            // reaction (the die state ignores it).
            if (!canBeHit) return;
            currentState.GotHit();
        }

        public void MakeHitClip()
        {
            anim.SetTrigger(HashAnim.hitHashAnim);
        }

        //character died
        public void ToDieState()
        {
            // Clears queued attack triggers so they can't fire over the death animation.
            anim.ResetTrigger(HashAnim.atk1HashAnim);
            anim.ResetTrigger(HashAnim.atk2HashAnim);

            anim.SetTrigger(HashAnim.dieHashAnim);

            currentState = dieState;
            gameStateManager.InvokeGameStateEvent(GameState.KILLEDBOSS);
        }

        //character has health less than 0
        public void GonnaDieState()
        {
            anim.ResetTrigger(HashAnim.atk1HashAnim);
            anim.ResetTrigger(HashAnim.atk2HashAnim);
            anim.ResetTrigger(HashAnim.atk3HashAnim);
            anim.SetTrigger(HashAnim.idleHashAnim);

            currentState = gonnaDieState;

            // A count of 1 or less means this is the last boss, so the player stops taking hits.
            if (ComponentCacher.Instance.StageManager.numberOfBoss <= 1)//dead boss is the last boss
            {
                ComponentCacher.Instance.PlayerHealth.UnsetPlayerHitListener();
            }
        }

        public IEnumerator DeplayExplose()
        {
            // Disabling stops Update, so the gonna-die movement that started this coroutine can't
            // start it again on later frames; the coroutine keeps running.
            enabled = false;

            if (ComponentCacher.Instance.StageManager.numberOfBoss <= 1)//dead boss is the last boss
            {
                // For the last boss, FINISHBOSS goes out and the die trigger waits 5 seconds;
                // other bosses die at once.
                gameStateManager.InvokeGameStateEvent(GameState.FINISHBOSS);
                yield return new WaitForSeconds(5.0f);
                anim.SetTrigger(HashAnim.dieHashAnim);
            }
            else
            {
                anim.SetTrigger(HashAnim.dieHashAnim);
            }
        }

        public void ExplosionOnDie()
        {
            enabled = false;
            // Unparenting from the camera leaves the exploding boss fixed in the world.
            trans.parent = null;
            gameStateManager.InvokeGameStateEvent(GameState.BOSSEXPLOSE);
            GameInit.Instance.GameDataManager.GameStatistics.BossKilled += 1;
            GameInit.Instance.DailyQuestManager.ReportData(EDailyQuest.KILLBOSS, 1);
            bossHealth.GenerateExplosionEffect();
        }

        public void MakeSFXBossSound(int sound)
        {
            SoundManager.Instance.MakeSFXBossSound(bossID, sound);
        }

        IEnumerator GeneralAttack()
        {
            // After a 1 s delay, the random branch runs exactly one attack and ends; the other
            // branch runs each attack once in list order.
            yield return new WaitForSeconds(1.0f);
            if (randomBehavior)
            {
                // The integer Range excludes its max, so the index is 0 to Count-1; the list needs
                // at least one attack.
                int attackIndex = UnityEngine.Random.Range(0, bossAttack.Count);
                yield return new WaitUntil(() => !isAttacking && isPlayerAlive);
                StartCoroutine(bossAttack[attackIndex].MakeAttack());
            }
            else
            {
                for (int i = 0; i < bossAttack.Count; i++)
                {
                    yield return new WaitUntil(() => !isAttacking && isPlayerAlive);
                    StartCoroutine(bossAttack[i].MakeAttack());
                }
            }
        }

        protected override void OnGameStateChanged(GameState state)
        {
            // Pooled, inactive bosses ignore events.
            if (!gameObject.activeInHierarchy)//object is in pool
                return;

            base.OnGameStateChanged(state);

            switch (state)
            {
                case GameState.START:
                    isPlayerAlive = true;
                    break;
                case GameState.LOSE:
                    isPlayerAlive = false;
                    body.EnableSoftBody(false);
                    break;
                case GameState.REBORN:
                // REBORN and FINISHBOSS both turn the soft body back on.
                case GameState.FINISHBOSS:
                    body.EnableSoftBody(true);
                    break;
                case GameState.BOSSEXPLOSE:
                    body.EnableSoftBody(false);
                    break;
                case GameState.RESUME:
                    body.EnableSoftBody(true);
                    break;
            }
        }

        public void SetBossCanBeHit(bool canBeHit)
        {
            this.canBeHit = canBeHit;
        }

        protected override void OnRunOutOfHealth()
        {
            // Stops GeneralAttack and any running attacks before the state change, so no new
            // attack begins while dying.
            StopAllCoroutines();
            GonnaDieState();
        }
    }
}
