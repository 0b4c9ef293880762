/*
 * Draws a slot-based health bar. SetMaxHealth turns on the slot frames and moves the arrow past
 * the last slot. Setting CurrentHealth switches on or off only the icons between the old value and
 * the new one.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using static ScriptableObjectData;
using Multiplayer;

namespace Gameplay
{
    public class PlayerHealthBar : MonoBehaviour
    {
        public RectTransform rectArrow;
        public List<GameObject> listSlotHealthUnit;
        public List<GameObject> listIconHealthUnit;

        public void SetMaxHealth(int maxHealth)
        {
            // Only turns slots on, so slots at or above maxHealth keep their current state.
            // maxHealth must not exceed listSlotHealthUnit.Count, or the indexing throws.
            for (int i = 0; i < maxHealth; i++)
            {
                listSlotHealthUnit[i].SetActive(true);
            }
            // Each slot is 32 units wide, so the arrow sits just past the last slot. For example,
            // 3 slots give x = 3 * 32 - 35 = 61.
            rectArrow.anchoredPosition3D = new Vector3(maxHealth * 32 - 35, 0, 0);
        }

        private int currentHealth;
        public int CurrentHealth
        {
            get
            {
                return currentHealth;
            }
            set
            {
                // Going from 2 to 5 turns on icons 2, 3 and 4. Going from 5 to 2 turns off icons
                // 2, 3 and 4. An equal value changes nothing.
                if (currentHealth < value)
                {
                    for (int i = currentHealth; i < value; i++)
                    {
                        listIconHealthUnit[i].SetActive(true);
                    }
                }
                else 
                {
                    for (int i = value; i < currentHealth; i++)
                    {
                        listIconHealthUnit[i].SetActive(false);
                    }
                }
                currentHealth = value;
            }
        }
    }
}
