/*
 * Tallies gold and stamina picked up during a run and banks them into the player's persistent
 * assets when the object is destroyed. Awake subscribes GotItemCallback to the static
 * GameplayItem.gotItem event. That callback sends each item type to a counter, to a material total
 * on PlayerInGameAsset, or to a timed bonus. Gold pickups are scaled by runtimeGoldBonusFactor,
 * which the dual-gold coroutine holds at 2 for a while. The static magnet members are shared by
 * all instances and are not tied to the gold flow.
 */
namespace Gameplay
{
    using UnityEngine;
    using DG.Tweening;
    using System.Collections;

    public class PlayerGoldManager : MonoBehaviour
    {
        [SerializeField]
        private int collectedGold = 0;
        [SerializeField]
        private int collectedStamina = 0;

        private Transform trans;
        private TextMeshManager textMeshManager;

        public delegate void MagnetAbility (Transform target);
        public static event MagnetAbility magnetAbility;
        public static Transform targetTrans;
        public static bool isUsingAbility;

        public ParticleSystem fxGetItem;
        public GameObject magnetEffect;

        #region Properties
        public int CollectedGold
        {
            get { return collectedGold; }
            set { collectedGold = value; }
        }

        /// <summary>
        /// Per-pickup gold multiplier: 1 normally and 2 while dual gold runs. It is separate from
        /// the character's GoldBonusFactor, which is applied once when banking.
        /// </summary>
        [SerializeField]
        private float runtimeGoldBonusFactor = 1f;
        public float RuntimeBonusFactor
        {
            get { return runtimeGoldBonusFactor; }
            set { runtimeGoldBonusFactor = value; }
        }

        public int CollectedStamina
        {
            get { return collectedStamina; }
            set { collectedStamina = value; } 
        }

        #endregion

        private void Awake()
        {
            GameplayItem.gotItem += GotItemCallback;
            trans = transform;
            textMeshManager = ComponentCacher.Instance.TextMeshManager;
        }
        
        /// <summary>
        /// Raises magnetAbility before storing the target, so handlers still see the previous
        /// targetTrans and isUsingAbility. Passing null clears the ability flag.
        /// </summary>
        public static void InvokeMagetAbility(Transform target)
        {
            if (magnetAbility != null)
            {
                magnetAbility(target);
            }
            targetTrans = target;
            isUsingAbility = (targetTrans == null) ? false : true;
        }
        
        private void OnDestroy()
        {
            GameplayItem.gotItem -= GotItemCallback;
            // Banking happens only outside the editor; in the editor the counters are left alone
            // and nothing is added to PlayerInGameAsset.
            if (!Application.isEditor)
            {
                isUsingAbility = false;
                // For example, 100 collected gold with a GoldBonusFactor of 0.25 banks (int)(100 *
                // 1.25) = 125; the cast truncates any fraction.
                GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, (int)(CollectedGold * (1 + ScriptableObjectData.MainCharacterData.GoldBonusFactor)), true);

                CollectedGold = 0;

                GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.STAMINA_ID, CollectedStamina, true);
                CollectedStamina = 0;
            }
        }

        private void GotItemCallback(EGameplayItem item, float value)
        {
            switch (item)
            {
                case EGameplayItem.GOLD:
                    // Gold returns early and skips the effect at the end. A pickup worth 10 adds
                    // 20 while dual gold is active, and a value of 0.5 at factor 1 adds nothing
                    // after truncation.
                    CollectedGold += (int)(value * runtimeGoldBonusFactor);
                    return;
                case EGameplayItem.STAMINA:
                    CollectedStamina += (int)value;
                    textMeshManager.ShowStaminaTextMesh((int)value, trans.position);
                    break;
                case EGameplayItem.DUALGOLD:
                    // A new dual-gold pickup cancels the running timer and starts a fresh one, so
                    // the doubled rate lasts value seconds from the latest pickup rather than
                    // stacking.
                    if (dualGoldCoroutine != null)
                        StopCoroutine(dualGoldCoroutine);
                    dualGoldCoroutine = MakeDualGoldCoroutine(value);
                    StartCoroutine(dualGoldCoroutine);
                    break;
                case EGameplayItem.HEADSTONE:
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.HeadstoneMaterial += (int)value;
                    break;
                case EGameplayItem.HOTDOG:
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.HotdogMaterial += (int)value;
                    break;
                case EGameplayItem.ICESTONE:
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.IceStoneMaterial += (int)value;
                    break;
                case EGameplayItem.FIRETAIL:
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.FireTailMaterial += (int)value;
                    break;
                case EGameplayItem.DOGBONE:
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.DogBoneMaterial += (int)value;
                    break;
                case EGameplayItem.PACKGOLD:
                    int receiveGold = (int)(value * runtimeGoldBonusFactor);
                    CollectedGold += receiveGold;
                    fxGetItem.Play();
                    textMeshManager.ShowGoldTextMesh(receiveGold, trans.position);
                    break;
                default:
                    fxGetItem.Play();
                    break;
            }
            fxGetItem.Play();
        }

        private IEnumerator dualGoldCoroutine;
        /// <summary>
        /// Holds the gold factor at 2 for duration seconds and then resets it to 1. If it is
        /// stopped before the wait ends the reset never runs, which is why a replacement is started
        /// right after stopping one.
        /// </summary>
        private IEnumerator MakeDualGoldCoroutine(float duration)
        {
            runtimeGoldBonusFactor = 2;
            yield return new WaitForSeconds(duration);
            runtimeGoldBonusFactor = 1;
        }
    }
}
