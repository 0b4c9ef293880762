/*
 * Keeps one menu hero Animator active at a time and fires the start animation on it. currentID
 * starts at 0, so the first switch hides hero 0.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Publish
{
    public class HeroMenuManager : MonoBehaviour
    {
        public List<Animator> listHero;
		private int currentID;

        #region function

        public void ActivateSelectedHero(int selectedHero)
        {
            listHero[currentID].gameObject.SetActive(false);
            listHero[selectedHero].gameObject.SetActive(true);
            currentID = selectedHero;
        }
        public void StartGame()
        {
            listHero[currentID].SetTrigger(HashAnim.startHashAnim);
        }
        #endregion
    }
}
