/*
 * Base class for in-game power-ups. SetActiveTheSkill stores the manager, loads this power-up's
 * value from the power-up data and shows the object. Activate removes one bought entry and reports
 * one USEPOWERUP step to the daily quests. The remaining hooks are empty for subclasses to fill
 * in.
 */
using UnityEngine;

namespace Gameplay
{
    public class ActivePowerUp : MonoBehaviour
    {
        public EPowerUp ePowerUp;

        [SerializeField] private float powerUpValue;
        [SerializeField] protected DurationSkillManager durationSkillManager;

        [HideInInspector] public PowerUpManager powerUpManager;
        public Sprite skillIcon;

        public float PowerUpValue
        {
            get { return powerUpValue; }
            set { this.powerUpValue = value; }
        }

        public virtual void SetActiveTheSkill(PowerUpManager powerUpManager)
        {
            this.powerUpManager = powerUpManager;
            // Replaces any inspector value with the one from the data for ePowerUp; subclasses
            // read it through PowerUpValue.
            powerUpValue = ScriptableObjectData.ManualPowerUpData.GetPowerUpValue(ePowerUp);
            gameObject.SetActive(true);
        }

        public virtual void Activate()
        {
            // Needs powerUpManager from SetActiveTheSkill, so SetActiveTheSkill must be called
            // first.
            powerUpManager.RemoveSpecificBoughtPowerUp(ePowerUp);
            GameInit.Instance.DailyQuestManager.ReportData(EDailyQuest.USEPOWERUP, 1);
        }

        public virtual void Deactivate()
        {
        }

        public virtual void SuddenInterrupt()
        {
        }

        public virtual void OnSceneDestroy()
        {
        }
    }
}
