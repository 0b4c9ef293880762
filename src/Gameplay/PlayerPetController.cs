/*
 * Spawns the pet prefab chosen by PetID from Resources when that ID isn't negative. On the START
 * state, it activates and positions the pet and then removes itself. Removing the component runs
 * OnDestroy, which unsubscribes, so this setup happens once per player.
 */
using UnityEngine;

namespace Gameplay
{
    public class PlayerPetController : MonoBehaviour
    {
        private GameObject pet;

        private void Awake()
        {
            // A negative PetID means no pet, so the state handler is never subscribed.
            if (ScriptableObjectData.GameplayConstructor.PetID < 0)
                return;

            GetPetComponent();
            GameStateManager.gameStateChanged += GameStateChangedCallback;
        }

        private void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateChangedCallback;
        }

        private void GetPetComponent()
        {
            if (ScriptableObjectData.GameplayConstructor.PetID >= 0)
                pet = Instantiate(Resources.Load($"Prefabs/Pets/Pref Pet {ScriptableObjectData.GameplayConstructor.PetID}") as GameObject);
        }

        private void GameStateChangedCallback(GameState state)
        {
            if (state != GameState.START) return;
            pet.SetActive(true);
            pet.GetComponent<CompanionController>().SetPositionOnAwake();
            Destroy(this);
        }
    }
}
