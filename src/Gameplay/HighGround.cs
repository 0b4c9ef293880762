/*
 * Controls a raised platform that survives scene loads. Its collider is solid only while the
 * player is above it, and the object deactivates once it scrolls behind the camera. Game-state
 * events stop it on LOSE, resume it on START and hide it on COMEINPORTAL. As in Character, the
 * handler stays attached only while the "Gameplay" scene is loaded, and other scenes deactivate
 * the platform.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Gameplay
{
    public class HighGround : MonoBehaviour
    {
        private Transform stickTransform;
        private Transform transCam;
        private Transform trans;

        [SerializeField] private BoxCollider2D box2D;
        private float heroY;
        private float maxPosY;
        private float minPosY;

        private void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
            trans = transform;
            SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        private void SceneManagerOnSceneLoaded(Scene arg0, LoadSceneMode loadSceneMode)
        {
            if (string.Equals(arg0.name, "Gameplay"))
            {
                GameStateManager.gameStateChanged -= GameStateCallback;
                GameStateManager.gameStateChanged += GameStateCallback;
            }
            else
            {
                GameStateManager.gameStateChanged -= GameStateCallback;
                if (gameObject.activeInHierarchy)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= SceneManagerOnSceneLoaded;
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void OnEnable()
        {
            // Sets a band 0.3 above and below the platform's height, taken when it is enabled.
            maxPosY = trans.position.y + 0.3f;
            minPosY = trans.position.y - 0.3f;
        }

        private void GameStateCallback(GameState gameState)
        {
            switch (gameState)
            {
                case GameState.LOSE:
                    {
                        // Stops Update and drops the collider, so nothing lands on the platform
                        // after a loss.
                        enabled = false;
                        box2D.enabled = false;
                        break;
                    }
                case GameState.START:
                    {
                        // Resumes Update only; the next height check sets the collider again.
                        enabled = true;
                        break;
                    }
                case GameState.COMEINPORTAL:
                    {
                        gameObject.SetActive(false);
                        break;
                    }
            }
        }

        private void Update()
        {
            // Between the two limits the collider keeps its last state. With the platform at y 1
            // the band is 0.7 to 1.3: a player at 1.25 (1.35 after the 0.1 offset) turns it on,
            // one at 0.65 leaves it unchanged, one at 0.5 turns it off.
            heroY = ComponentCacher.PlayerTrans.position.y + 0.1f;
            // disable if cannot see hero, enable oppose
            if (heroY > maxPosY)
            {
                box2D.enabled = true;
            }
            else if (heroY < minPosY)
            {
                box2D.enabled = false;
            }

            DeactiveOnPassScreen();
        }


        private void DeactiveOnPassScreen()
        {
            // Uses the same screen-edge offset from ComponentCacher that Ground uses for its first
            // fill.
            if (trans.position.x < ComponentCacher.CameraTrans.position.x - ComponentCacher.outScreenOffset)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
