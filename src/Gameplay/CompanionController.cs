/*
 * Moves a companion pet that trails the player. Awake caches the player references, creates the
 * follow state and subscribes to game-state changes. Update hands each frame to whatever state is
 * in petState. SetPositionOnAwake places the pet off-screen at x = -8 and starts a coroutine that
 * keeps varying its speed. When the game starts, the pet is placed back at the start only if the
 * player is still near the beginning.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Gameplay
{
    public class CompanionController : MonoBehaviour
    {
        private void Awake()
        {
            trans = transform;
            followState = new CompanionFollowState(this);
            playerMovement = ComponentCacher.Instance.PlayerMovement;
            playerTrans = ComponentCacher.PlayerTrans;
            petState = followState;
            // Holds the base speed until the ChangeSpeed coroutine begins tweening it.
            currentSpeed = speed;
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        private void Update()
        {
            petState.Update();
        }

        private void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void GameStateCallback(GameState state)
        {
            if (state != GameState.START)
            {
                return;
            }

            // Resets the pet only while the player is left of x = 10. Otherwise the pet keeps its
            // current position.
            if (playerMovement.trans.position.x < 10)
            {
                if (isFlyingPet)
                {
                    // Flying pets sit at y = 0, and ground pets sit at yGround.
                    trans.position = new Vector3(-8, 0, 0);
                }
                else
                {
                    trans.position = new Vector3(-8, yGround, 0);
                }
            }
        }

        public void SetPositionOnAwake()
        {
            StartCoroutine(ChangeSpeed());

            if (isFlyingPet)
            {
                trans.position = new Vector3(-8, 0, 0);
            }
            else
            {
                trans.position = new Vector3(-8, yGround, 0);
            }
        }

        private IEnumerator ChangeSpeed()
        {
            currentSpeed = speed;
            // Loops until the coroutine is stopped or the object goes away. Each tween lasts 2 s,
            // the same as the wait, so a new target follows each finished one. For example, a
            // speed of 5 with an offsetSpeed of 2 picks a target between 5 and 7.
            while (true)
            {
                DOTween.To(() => currentSpeed, x => currentSpeed = x, speed + Random.Range(0, offsetSpeed), 2);
                yield return new WaitForSeconds(2);
            }
        }

        public bool isFlyingPet;

        public float speed;

        public float offsetSpeed;

        public float yGround;

        [HideInInspector]
        public float currentSpeed;

        /// <summary>
        /// Offset from the player that the follow state steers toward.
        /// </summary>
        public Vector2 offsetWayPoint;

        [HideInInspector]
        public Vector3 moveDirection;

        public ICompanionState petState;

        public CompanionFollowState followState;

        [HideInInspector]
        public PlayerMovement playerMovement;

        [HideInInspector]
        public Transform playerTrans;

        [HideInInspector]
        public Transform trans;
    }
}
