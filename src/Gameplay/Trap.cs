/*
 * Base class for traps that persist across scene loads and switch themselves off whenever any
 * scene loads. Awake wires the optional TrapStat break event to OnBroke and the impacter's impact
 * event to OnImpact. It also registers the soft-body collider in DefinedImpactableObject, so
 * collision code can map that collider back to this trap. Subclasses that override Awake or
 * OnBroke call the base, which keeps this wiring and the break sound and vibration.
 */
#region

using Gameplay.Character;
using Gameplay.Combat;
using UnityEngine;
using UnityEngine.SceneManagement;

#endregion

namespace Gameplay {
    public class Trap : MonoBehaviour, IImpactableObject {
        [SerializeField] protected TrapBody      trapBody;
        [SerializeField] protected TrapStat      trapStat;
        [SerializeField] protected SkillImpacter impacter;
        [SerializeField] private   AudioSource   sfxBroke;

        protected virtual void Awake() {
            if (trapStat != null) {
                trapStat.onBroke += OnBroke;
            }

            if (impacter != null) {
                impacter.onImpact += OnImpact;
            }

            DontDestroyOnLoad(gameObject);
            if (trapBody != null) {
                // Registration is keyed on the SoftBody collider, and OnDestroy removes that same
                // key.
                DefinedImpactableObject.DefineImpactableObject(trapBody.SoftBody, this);
            }

            SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
        }

        private void SceneManagerOnSceneLoaded(Scene arg0, LoadSceneMode loadSceneMode) {
            if (gameObject.activeInHierarchy) {
                gameObject.SetActive(false);
            }
        }

        protected virtual void OnBroke() {
            if (sfxBroke != null) {
                SoundManager.PlaySound(sfxBroke);
            }

            SoundManager.Vibrate();
        }

        protected virtual void OnImpact() {
        }

        protected virtual void OnDestroy() {
            SceneManager.sceneLoaded -= SceneManagerOnSceneLoaded;
            DefinedImpactableObject.RemoveImpactableObject(trapBody.SoftBody);
        }

        public ICharacter CharacterComponents {
            // Traps expose no character, so callers going through this interface get null.
            get { return null; }
        }

        public IBodyComponent Body {
            get { return trapBody; }
        }

        public IStatComponent Stat {
            get { return trapStat; }
        }
    }
}
