/*
 * Serializable data holders. VisualSkillInfo groups the UI elements of one skill entry.
 * SelectedPlayCharacter holds the chosen hero and pet and saves through GameDataManager whenever
 * either one is set. CharacterData holds a character's health, bonuses, four skill levels by
 * default, and whether it is available.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Publish {
    [System.Serializable]
    public class VisualSkillInfo {
        /// <summary>
        /// Public but hidden from the inspector.
        /// </summary>
        [HideInInspector]public ManualSkillData manualSkillData;
        public Image iconSkill;
        public Text skillName;
        public Text levelSkill;
        public Text skillContent;
        public Text price;
        public Text duration;
        public Text cooldown;
        public GameObject maxIcon;
        public GameObject buttonUpgrade;
        public ParticleSystem upgradeFx;
    }
}

    [System.Serializable]
    public class SelectedPlayCharacter {
        private int heroID = 0;

        public int HeroID {
            get { return heroID; }
            set {
                heroID = value;
                // Every set saves at once, even when the value is unchanged.
                GameInit.Instance.GameDataManager.SaveSelectedPlay();
            }
        }

        private int petID = -1;

        public int PetID {
            get { return petID; }
            set {
                petID = value;
                GameInit.Instance.GameDataManager.SaveSelectedPlay();
            }
        }

        /// <summary>
        /// The fields are assigned directly, so building the object skips the setters and does not
        /// save or touch GameInit.
        /// </summary>
        public SelectedPlayCharacter() {
            heroID = 0;
            petID = -1;
        }
    }

    [System.Serializable]
    public class CharacterData {
        public int Health {
            get { return health; }
            set { health = value; }
        }

        public float ScoreBonus {
            get { return scoreBonus;  }
            set { scoreBonus = value; }
        }

        public float GoldBonus {
            get { return goldBonus; }
            set { goldBonus = value; }
        }

        public int[] LevelSkill {
            get { return levelSkill; }
            set { levelSkill = value; }
        }

        /// <summary>
        /// Read by sale items and new-hero markers to decide whether the character is unlocked.
        /// </summary>
        public bool Available {
            get { return available;}
            set { available = value; }
        }

        bool available;
        int health;
        float scoreBonus;
        float goldBonus;
        /// <summary>
        /// Four entries by default. The setter accepts an array of any length.
        /// </summary>
        int[] levelSkill = new int[4];
    }
