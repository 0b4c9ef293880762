using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
    /// <summary>
    /// One place to reach the gameplay scene's parts (set in the inspector) and the hero's
    /// components (found on the hero when first asked for).
    /// </summary>
    public class ComponentCacher : MonoBehaviour
    {
        private static ComponentCacher instance;

        /// <summary>
        /// Distance behind or ahead of the camera beyond which things count as off screen.
        /// </summary>
        public const float outScreenOffset = 12f;

        /// <summary>
        /// A pulled pickup is collected once it is this close to the hero.
        /// </summary>
        public const float rangeToHitItem = 0.5f;

        public static ComponentCacher Instance
        {
            get
            {
                if (instance == null) instance = FindObjectOfType<ComponentCacher>();
                return instance;
            }
        }

        public static Transform CameraTrans => Instance.CamFollow.transform;
        public static Transform PlayerTrans => Instance.Hero.transform;

        [Header("Scene")]
        public GameStateManager GameStateManager;
        public StageManager StageManager;
        public StuffGenerator StuffGenerater;
        public JavelinTrigger JavelinTrigger;
        public MiniVirtualRoad VirtualRoad;
        public CanvasController CanvasController;
        public CamFollow CamFollow;
        public TextMeshManager TextMeshManager;
        public DurationSkillManager DurationSkillManager;
        public PlayerHealthBar PlayerHealthBar;
        public Image PlayerAvatar;

        [Header("Skill buttons, slot 0 is the base attack")]
        public List<Image> ListImgSkill = new List<Image>();
        public List<Image> ListImgCDSkill = new List<Image>();
        public List<Image> ListImgLockSkill = new List<Image>();
        public List<Text> ListTxtCDSkill = new List<Text>();

        private GameObject hero;

        private GameObject Hero
        {
            get
            {
                if (hero == null) hero = FindObjectOfType<PlayerComponents>().gameObject;
                return hero;
            }
        }

        public PlayerHealth PlayerHealth => Hero.GetComponent<PlayerHealth>();
        public PlayerInput PlayerInput => Hero.GetComponent<PlayerInput>();
        public PlayerMovement PlayerMovement => Hero.GetComponent<PlayerMovement>();
        public PlayerScoreManager PlayerScoreManager => Hero.GetComponent<PlayerScoreManager>();
        public PlayerGoldManager PlayerGoldManager => Hero.GetComponent<PlayerGoldManager>();
        public PlayerBaseAttack PlayerBaseAttack => Hero.GetComponent<PlayerBaseAttack>();
        public StickmanController StickmanController => Hero.GetComponent<StickmanController>();

        /// <summary>
        /// The saved statistics themselves, so what a run records reaches the quests and the save.
        /// </summary>
        public GameplayStatistics GameplayStatistics => GameInit.Instance.GameDataManager.GameStatistics;
    }
}
