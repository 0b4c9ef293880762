/*
 * Each time it is enabled, shows newNoti only while the character with characterId is unavailable.
 */
using UnityEngine;

namespace Publish {
    public class HeroNewNotiShower : MonoBehaviour {

        [SerializeField] int characterId;
        [SerializeField] GameObject newNoti;

        void OnEnable() {
            newNoti.SetActive(!GameInit.Instance.GameDataManager.GetCharacterData(characterId).Available);
        }
    }
}
