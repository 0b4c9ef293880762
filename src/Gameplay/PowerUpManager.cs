/*
 * Sets up in-run power-ups from the player's purchases. In every mode except TRYCHARACTER, Awake
 * checks which bought power-ups are carried into this run. It binds free buttons to magnet and
 * double gold, arms the jetpack skill, and then clears the carried set. Button presses come back
 * through OnTriggerPowerUp, which activates the matching ActivePowerUp. OnDestroy notifies all
 * three ActivePowerUp objects that the scene is going away.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class PowerUpManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject buttonMagnet;
        [SerializeField]
        private GameObject buttonDoubleGold;
        [SerializeField]
        private List<PowerUpButtonSkill> powerUpButtonSkills;

        public ActivePowerUp activePowerUpMagnet;
        public ActivePowerUp activePowerUpDoubleGold;
        public ActivePowerUp activePowerUpJetPack;

        void Awake()
        {
            // Trial runs skip power-up setup entirely and leave the carried power-ups untouched.
            if (ScriptableObjectData.GameplayConstructor.GameMode == GameMode.TRYCHARACTER)
                return;

            GetListPowerUp();

            // The carried set is cleared only after GetListPowerUp has read it. Reordering these
            // lines would make every check see nothing carried.
            GameInit.Instance.GameDataManager.BoughtPowerUpData.ClearCarryPowerUp();
        }


        void OnDestroy()
        {
            activePowerUpJetPack.OnSceneDestroy();
            activePowerUpMagnet.OnSceneDestroy();
            activePowerUpDoubleGold.OnSceneDestroy();
        }

        private void GetListPowerUp()
        {
            

            // Magnet and double gold each need the carried flag and a positive item value. The
            // jetpack below needs only the carried flag.
            if (GameInit.Instance.GameDataManager.BoughtPowerUpData.IsCarryPowerUp(EPowerUp.MAGNET) &&
                GameInit.Instance.GameDataManager.BoughtPowerUpData.GetPowerUpItemValue(EPowerUp.MAGNET) > 0)
            {
                // GetPowerUpButton returns the first button in list order whose IsActive is false.
                // The magnet is checked first and so gets first pick.
                var button = GetPowerUpButton();

                if (button != null)
                {
                    // The button is given the power-up kind and OnTriggerPowerUp as its callback.
                    // Pressing it leads back into this manager.
                    button.SetButtonPowerUpView(EPowerUp.MAGNET, OnTriggerPowerUp);
                    activePowerUpMagnet.SetActiveTheSkill(this);
                }
                else
                {
                    Debug.LogError("ButtonPowerUp Null!");
                }
            }

            if (GameInit.Instance.GameDataManager.BoughtPowerUpData.IsCarryPowerUp(EPowerUp.DOUBLEGOLD) &&
                GameInit.Instance.GameDataManager.BoughtPowerUpData.GetPowerUpItemValue(EPowerUp.DOUBLEGOLD) > 0)
            {
                var button = GetPowerUpButton();

                if (button != null)
                {
                    button.SetButtonPowerUpView(EPowerUp.DOUBLEGOLD, OnTriggerPowerUp);
                    activePowerUpDoubleGold.SetActiveTheSkill(this);
                }
                else
                {
                    Debug.LogError("ButtonPowerUp Null!");
                }
            }

            if (GameInit.Instance.GameDataManager.BoughtPowerUpData.IsCarryPowerUp(EPowerUp.JETPACK))
            {
                activePowerUpJetPack.SetActiveTheSkill(this);
                
            }

            // After the checks above, a jetpack whose powerUpManager field is still null is
            // treated as unused, and its object is destroyed.
            if (activePowerUpJetPack.powerUpManager == null)
            {
                Destroy(activePowerUpJetPack.gameObject);
            }
        }

        public void RemoveSpecificBoughtPowerUp(EPowerUp ePowerUp)
        {
        }

        private void OnTriggerPowerUp(EPowerUp powerUp)
        {
            // Only MAGNET and DOUBLEGOLD trigger anything here. The other listed kinds are
            // accepted and ignored. Any enum value not listed throws ArgumentOutOfRangeException.
            switch (powerUp)
            {
                case EPowerUp.PLUSHEALTH:
                    break;
                case EPowerUp.MAGNET:
                    activePowerUpMagnet.Activate();
                    break;
                case EPowerUp.JETPACK:
                    break;
                case EPowerUp.DOUBLEGOLD:
                    activePowerUpDoubleGold.Activate();
                    break;
                case EPowerUp.REDUCECOOLDOWN:
                    break;
                case EPowerUp.DOUBLESCORE:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("powerUp", powerUp, null);
            }
        }

        /// <summary>
        /// Returns null when every button is active. The caller then logs an error and skips that
        /// power-up.
        /// </summary>
        private PowerUpButtonSkill GetPowerUpButton()
        {
            foreach (var powerUpButtonSkill in powerUpButtonSkills)
            {
                if (!powerUpButtonSkill.IsActive())
                    return powerUpButtonSkill;
            }
            return null;
        }
    }
}
