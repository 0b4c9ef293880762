/*
 * Recycles a ground piece ahead of the camera and fills it with level content. Each frame, once
 * the piece falls offsetX behind the camera, it moves to offsetX past its anchor and a
 * StuffGenerator coroutine fills it at the new x. On START or COMEOUTPORTAL, a piece already past
 * the visible edge gets a first fill instead. The generator is taken from ComponentCacher in
 * Start, so generation needs Start to have run.
 */
using UnityEngine;

namespace Gameplay
{
    public class Ground : MonoBehaviour
    {
        public static float groundHeight = -2.75f;

        private Transform trans;

        [SerializeField] private float offsetX;
        private StuffGenerator stuffGenerator;
        private bool generatedStuff;

        public Transform anchore;

        // Use this for initialization
        private void Awake()
        {
            trans = this.transform;
            GameStateManager.gameStateChanged += ReceiveGameStateEvent;
        }

        private void Start()
        {
            stuffGenerator = ComponentCacher.Instance.StuffGenerater;
        }

        private void OnDestroy()
        {
            GameStateManager.gameStateChanged -= ReceiveGameStateEvent;
        }

        // Update is called once per frame
        private void Update()
        {
            if (CheckForPassScreen())
            {
                JumpToBehindCam();
            }
        }

        // check xem ground da qua khoi pham vi man hinh chua
        private bool CheckForPassScreen()
        {
            // With camera x 10 and offsetX 25, the piece counts as passed once its x drops below
            // -15.
            if (trans.position.x < ComponentCacher.CameraTrans.position.x - offsetX)
            {
                return true;
            }

            return false;
        }

        // save the gameobject. Just teleport to the end of next one support visually
        private void JumpToBehindCam()
        {
            generatedStuff = false;
            // The new x is the anchor's world x plus offsetX; y is kept and z is forced to 0.
            trans.position = new Vector3(anchore.position.x + offsetX, trans.position.y, 0);
            if (!generatedStuff)
            {
                // Every jump starts a generation pass at the new spot, so each lap of the piece
                // gets fresh content.
                StartCoroutine(stuffGenerator.GenerateStuff(trans.position.x));
                generatedStuff = true;
            }
        }

        private void ReceiveGameStateEvent(GameState state)
        {
            switch (state)
            {
                case GameState.START:
                    {
                        // Only pieces fully past the right edge are filled here, so content is not
                        // spawned in view; generatedStuff limits it to one first fill until the
                        // piece next jumps.
                        if(trans.position.x > ComponentCacher.CameraTrans.position.x + ComponentCacher.outScreenOffset)
                        {
                            if (!generatedStuff)
                            {
                                StartCoroutine(stuffGenerator.FirstGenerateStuff(trans.position.x));
                                generatedStuff = true;
                            }
                        }

                        break;
                    }
                case GameState.COMEOUTPORTAL:
                    {
                        if (trans.position.x > ComponentCacher.CameraTrans.position.x + ComponentCacher.outScreenOffset)
                        {
                            if (!generatedStuff)
                            {
                                StartCoroutine(stuffGenerator.FirstGenerateStuff(trans.position.x));
                                generatedStuff = true;
                            }
                        }
                        break;
                    }
            }
        }
    }
}
