/*
 * Drives one collectable gold coin that survives scene loads and is hidden when any scene other
 * than "Gameplay" loads or when it scrolls left of the camera. A magnet ability can draw it toward
 * a target. PlayerGoldManager broadcasts that target through its magnetAbility event. Coins
 * subscribe while enabled, and a coin enabled while the ability is already running reads
 * PlayerGoldManager.targetTrans directly. Once pulled, LateUpdate moves the coin toward a point
 * half a unit above the target at a growing speed. When the coin is close enough it is collected:
 * it is deactivated, the GameplayItem's got-item event fires, and a pooled effect appears where it
 * was.
 */
#region

using System;
using Common.Pooling;
using UnityEngine;
using UnityEngine.SceneManagement;

#endregion

namespace Gameplay {
    [RequireComponent(typeof(Rigidbody2D), typeof(CircleCollider2D))]
    public class GoldItem : MonoBehaviour {
        private Transform          targetTrans;
        private Transform          trans;
        public  float              originSpeed = 5;
        public  float              pullRange   = 4;
        [SerializeField] private GameplayItem gameplayItem;
        [SerializeField] private ObjectPoolItem    fxGoldItem;
        private                  float             currentSpeed;
        
        private                  bool              isPulled;

        private void Awake() {
            trans = transform;
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
        }

        private void SceneManagerOnSceneLoaded(Scene arg0, LoadSceneMode loadSceneMode) {
            // Only a coin that is currently active in the hierarchy is switched off; inactive
            // pooled coins are left as they are.
            if (!arg0.name.Equals("Gameplay") && gameObject.activeInHierarchy) {
                gameObject.SetActive(false);
            }
        }

        private void OnEnable() {
            PlayerGoldManager.magnetAbility += MagnetAbilityCallback;
            if(PlayerGoldManager.isUsingAbility) {
                targetTrans = PlayerGoldManager.targetTrans;
                DoMoveToTarget();
            }
        }

        private void LateUpdate() {
            DeactiveOnPassScreen();
            if (isPulled) {
                float rangeToTarget = RangeToTarget();
                if (rangeToTarget < pullRange) {
                    // The coin moves only while it is within pullRange, and a pulled coin outside
                    // that range stays put. MoveTowards never overshoots the raised target point.
                    trans.position = Vector3.MoveTowards(trans.position, new Vector3(targetTrans.position.x, targetTrans.position.y + 0.5f, 0), currentSpeed * Time.deltaTime);
                    // Speed grows by 0.015 per frame, not per second, so the acceleration depends
                    // on frame rate: after 100 frames a pull that started at 15 runs at 16.5.
                    currentSpeed   += 0.015f;
                    // The collection distance is measured to the target transform itself, not to
                    // the point half a unit above it that the coin is moving toward.
                    if (rangeToTarget < ComponentCacher.rangeToHitItem) {
                        OnTriggerEnter2D();
                    }
                }
            }
        }

        private void DoMoveToTarget() {
            // This overwrites the serialized originSpeed, so every pull starts at 15 whatever the
            // Inspector value is.
            originSpeed      = 15;
            currentSpeed     = originSpeed;
            isPulled         = true;
        }

        public void OnDisable() {
            PlayerGoldManager.magnetAbility -= MagnetAbilityCallback;
            isPulled         = false;
        }

        private void MagnetAbilityCallback(Transform sourceTransform) {
            // A null source ends the pull and leaves targetTrans unchanged.
            if(sourceTransform == null) {
                isPulled = false;
                return;
            }
            targetTrans      = sourceTransform;
            DoMoveToTarget();
        }

        private float RangeToTarget() {
            Vector2 rangeToTarget;
            // The distance uses only x and y, so depth differences never block collection.
            rangeToTarget = new Vector2(targetTrans.position.x - trans.position.x, targetTrans.position.y  - trans.position.y);
            return rangeToTarget.magnitude;
        }

        private void DeactiveOnPassScreen() {
            if(trans.position.x < ComponentCacher.CameraTrans.position.x - ComponentCacher.outScreenOffset) {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The coin is deactivated before the event is raised. The effect still uses
        /// trans.position, which deactivation does not change.
        /// </summary>
        private void OnTriggerEnter2D() {
            gameObject.SetActive(false);
            gameplayItem.InvokeGotItemEvent();
            ShowFxGold();
        }

        private void ShowFxGold()
        {
            GameObject fxGoin = ObjectPooler.Instance.GetPooledObject(fxGoldItem);
            // If the pool has no free effect, the coin is still collected and only the visual is
            // skipped.
            if (fxGoin != null)
            {
                fxGoin.transform.position = trans.position;
                fxGoin.SetActive(true);
            }
        }
    }
}
