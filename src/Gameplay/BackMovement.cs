/*
 * Scrolls a background piece left each frame at a speed set by game-state and speed-change events,
 * and wraps it to just past an anchor once it leaves the screen. Awake subscribes to both static
 * events and keeps the inspector speed as the base. GameStateCallback turns the component on or
 * off and sets or tweens the speed. Update moves the piece and LateUpdate wraps it, so the wrap
 * sees the frame's final position.
 */
using DG.Tweening;
using UnityEngine;

namespace Gameplay
{
    public class BackMovement : MonoBehaviour
    {
        private Transform trans;
        /// <summary>
        /// A wrapped piece is placed offsetX to the right of this transform's local x.
        /// </summary>
        [SerializeField] private Transform transAnchore;
        [SerializeField] private float offsetX;
        [SerializeField] private float outScreenX;
        [Space(10)]
        float baseSpeed;
        [SerializeField] private float normalSpeed;
        [SerializeField] private float currentSpeed;

        private void Awake()
        {
            trans = this.transform;
            GameStateManager.gameStateChanged += GameStateCallback;
            GameStateManager.speedyChanged += SpeedyChangedCallback;
            baseSpeed = normalSpeed;
        }

        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.COMEOUTPORTAL:
                    {
                        this.enabled = true;
                        break;
                    }
                case GameState.BOSSEXPLOSE:
                    {
                        this.enabled = true;
                        break;
                    }

                case GameState.FINISHBOSS:
                    {
                        this.enabled = false;
                        break;
                    }
                case GameState.START:
                    {
                        currentSpeed = normalSpeed;
                        this.enabled = true;
                        break;
                    }
                case GameState.LOSE:
                    {
                        // Eases currentSpeed to zero over one second, then disables the component
                        // so Update stops translating.
                        DOTween.To(() => currentSpeed, x => currentSpeed = x, 0, 1).OnComplete(() => { this.enabled = false; });
                        break;
                    }
                case GameState.CLEARSTAGE:
                    {
                        this.enabled = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// The bool parameter shadows the field, hence this.baseSpeed. With baseSpeed 4, (2, true)
        /// sets both normal and current speed to 8; a later (0.5, false) sets only current to 4 and
        /// leaves normal at 8.
        /// </summary>
        private void SpeedyChangedCallback(float factor, bool baseSpeed)
        {
            if (baseSpeed)
            {
                normalSpeed = this.baseSpeed * factor;
                currentSpeed = normalSpeed;
            }
            else
            {
                currentSpeed = normalSpeed * factor;
            }
        }

        private void Update()
        {
            trans.Translate(Vector3.left * currentSpeed * Time.deltaTime);
        }

        private void LateUpdate()
        {
            // With outScreenX 15, an anchor at local x 10 and offsetX 20, a piece reaching x -15.1
            // jumps to x 30 and keeps its y and z.
            if (trans.localPosition.x < -outScreenX)
            {
                trans.localPosition = new Vector3(transAnchore.localPosition.x + offsetX, trans.localPosition.y, trans.localPosition.z);
            }
        }

        private void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
            GameStateManager.speedyChanged -= SpeedyChangedCallback;
        }

        private void OnDisable()
        {
            enabled = false;
        }
    }
}
