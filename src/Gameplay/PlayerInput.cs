/*
 * Connects the on-screen controller UI to the StickmanController and keeps the skill buttons' lock
 * state. Awake finds the canvas raycaster, the three skill button images and their lock overlays
 * by fixed scene paths, then listens for game-state changes. Each button has one reusable
 * EventTrigger entry whose PointerDown callback forwards to a supplied action. The Add methods
 * find the button on first use, clear the old entry and add it again. The lock overlays shown by
 * IsSkillInUse are also the state that IsUsingSpecificSkill reads back.
 */
namespace Gameplay
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class PlayerInput : MonoBehaviour
    {
        private StickmanController stickmanController;

        private EventTrigger btnJump;
        private EventTrigger btnAttack;
        private EventTrigger btnSkill1;
        private EventTrigger btnSkill2;
        private EventTrigger btnSkill3;

        private Image imageSkill1, imageSkill2, imageSkill3;
        private Image imageLockSkill1, imageLockSkill2, imageLockSkill3;

        private GraphicRaycaster grapRaycaster;

        /// <summary>
        /// Set by IsSkillInUse, and also forced true at BOSSEXPLOSE when numberOfBoss is 0.
        /// </summary>
        public bool isSkillInUse = false;

        [HideInInspector]
        public UnityEvent ueBaseAttack;
        /// <summary>
        /// Invoked by UseSkill for skill numbers 1 to 3; hidden in the Inspector, so listeners are
        /// added from code.
        /// </summary>
        [HideInInspector]
        public UnityEvent ueHitSkill1;
        [HideInInspector]
        public UnityEvent ueHitSkill2;
        [HideInInspector]
        public UnityEvent ueHitSkill3;

        /// <summary>
        /// One entry per button, created once and reused; re-adding clears its callbacks first, so
        /// each button carries at most one forwarded action from this class.
        /// </summary>
        EventTrigger.Entry entryAttack = new EventTrigger.Entry();
        EventTrigger.Entry entryJump = new EventTrigger.Entry();
        EventTrigger.Entry entrySkill1 = new EventTrigger.Entry();
        EventTrigger.Entry entrySkill2 = new EventTrigger.Entry();
        EventTrigger.Entry entrySkill3 = new EventTrigger.Entry();

        private void Awake()
        {
            stickmanController = GetComponent<StickmanController>();
            // These paths must match the scene hierarchy exactly; GameObject.Find returns null for
            // a missing path, and the GetComponent call on it then throws.
            grapRaycaster = GameObject.Find("Canvas Controller").GetComponent<GraphicRaycaster>();

            //cache gameobject
            imageSkill1 = GameObject.Find("Canvas Controller/Button Skill 1").GetComponent<Image>();
            // Each skill button needs a child named Image Lock; its enabled state is the lock
            // overlay set by IsSkillInUse.
            imageLockSkill1 = imageSkill1.rectTransform.Find("Image Lock").GetComponent<Image>();

            imageSkill2 = GameObject.Find("Canvas Controller/Button Skill 2").GetComponent<Image>();
            imageLockSkill2 = imageSkill2.rectTransform.Find("Image Lock").GetComponent<Image>();

            imageSkill3 = GameObject.Find("Canvas Controller/Button Skill 3").GetComponent<Image>();
            imageLockSkill3 = imageSkill3.rectTransform.Find("Image Lock").GetComponent<Image>();

            // The handler is subscribed here and removed in OnDestroy.
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        private void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        /// <summary>
        /// START wires the three skill buttons and turns UI raycasting back on; LOSE turns it off
        /// so no control button responds.
        /// </summary>
        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.START:
                    SetSkillControlButton();
                    SetLockControl(true);
                    break;
                case GameState.LOSE:
                    SetLockControl(false);
                    break;
                case GameState.BOSSEXPLOSE:
                    // The flag is set only when no bosses remain, and it is set without showing
                    // any lock overlay.
                    if (ComponentCacher.Instance.StageManager.numberOfBoss == 0)
                    {
                        isSkillInUse = true;
                    }
                    break;
                case GameState.COMEOUTPORTAL:
                    // Hides all lock overlays and clears the in-use flag when the hero leaves a
                    // portal.
                    IsSkillInUse(false, 0);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Toggle all UI, disable inputRay of UI controler
        /// </summary>
        /// <param name="isEnable">value to toggle on/off</param>
        public void SetLockControl (bool isEnable)
        {
            // Disabling the GraphicRaycaster stops the whole controller canvas from receiving
            // pointer events, jump and attack included.
            grapRaycaster.enabled = isEnable;
        }

        /// <summary>
        /// Toggle all UI skill, disable inputRay of UI skill
        /// </summary>
        /// <param name="value">value to toggle on/off</param>
        public void SetLockAllSkill (bool value)
        {
            // Here true makes the images receive raycasts, so true means usable.
            imageSkill1.raycastTarget = value;
            imageSkill2.raycastTarget = value;
            imageSkill3.raycastTarget = value;
        }

        /// <summary>
        /// Toggle specific skill.
        /// </summary>
        /// <param name="lock1">Toggle skill 1 on/off</param>
        /// <param name="lock2">Toggle skill 2 on/off</param>
        /// <param name="lock3">Toggle skill 3 on/off</param>
        public void SetLockSpecificSkill(bool lock1, bool lock2, bool lock3)
        {
            // As with SetLockAllSkill, true makes that button clickable.
            imageSkill1.raycastTarget = lock1;
            imageSkill2.raycastTarget = lock2;
            imageSkill3.raycastTarget = lock3;
        }

        /// <summary>
        /// Toggle a specific skill.
        /// </summary>
        /// <param name="skillNumber">Which skill you want to toggle</param>
        /// <param name="isLocked">True is lock, false is un-lock</param>
        public void SetLockSpecificSkill(int skillNumber, bool isLocked)
        {
            // This overload is inverted relative to the bool-only ones: isLocked true turns
            // raycasting off. Numbers outside 1 to 3 do nothing.
            switch (skillNumber)
            {
                case 1:
                    imageSkill1.raycastTarget = !isLocked;
                    break;
                case 2:
                    imageSkill2.raycastTarget = !isLocked;
                    break;
                case 3:
                    imageSkill3.raycastTarget = !isLocked;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Set the active skill control.
        /// </summary>
        public void SetSkillControlButton ()
        {
            // Only the three skill buttons are wired here; jump and attack are not.
            AddCharacterSkill1Listener(HitSkill1);
            AddCharacterSkill2Listener(HitSkill2);
            AddCharacterSkill3Listener(HitSkill3);
        }

        /// <summary>
        /// Remove the listeners of all control buttons, so no one can use them.
        /// </summary>
        public void UnsetAllControlButton ()
        {
            // Each Remove method uses the button reference cached by its matching Add method, so
            // that Add should have run first.
            RemoveCharacterAttackListener();
            RemoveCharacterJumpListener();
            RemoveCharacterSkill1Listener();
            RemoveCharacterSkill2Listener();
            RemoveCharacterSkill3Listener();
        }

        public void HitJump ()
        {
            stickmanController.PointerDownJump();
        }

        public void HitAttack ()
        {
            stickmanController.PointerDownAttack();
        }

        public void HitSkill1()
        {
            stickmanController.PointerDownSkill(1);
        }

        public void HitSkill2()
        {
            stickmanController.PointerDownSkill(2);
        }

        public void HitSkill3()
        {
            stickmanController.PointerDownSkill(3);
        }

        /// <summary>
        /// Make hero use one skill.
        /// </summary>
        /// <param name="skill">Skill number</param>
        public void UseSkill (int skill)
        {
            // Numbers other than 1 to 3 are ignored.
            switch (skill)
            {
                case 1:
                    ueHitSkill1.Invoke();
                    break;
                case 2:
                    ueHitSkill2.Invoke();
                    break;
                case 3:
                    ueHitSkill3.Invoke();
                    break;      
                default:
                    break;
            }
        }

        /// <summary>
        /// Tell input controller that hero is using skill, so skill button is locked.
        /// </summary>
        /// <param name="inUse">is hero using</param>
        /// <param name="skillNumber">which skill is being used</param>
        public void IsSkillInUse (bool inUse, int skillNumber)
        {
            isSkillInUse = inUse;
            if(inUse == true )
            {
                // Shows the overlays on the other two skills and leaves the chosen skill's overlay
                // as it was; any other number, such as 0, locks all three.
                switch (skillNumber)
                {
                    case 1:
                        imageLockSkill2.enabled = true;
                        imageLockSkill3.enabled = true;
                        break;
                    case 2:
                        imageLockSkill1.enabled = true;
                        imageLockSkill3.enabled = true;
                        break;
                    case 3:
                        imageLockSkill1.enabled = true;
                        imageLockSkill2.enabled = true;
                        break;
                    default:
                        imageLockSkill1.enabled = true;
                        imageLockSkill2.enabled = true;
                        imageLockSkill3.enabled = true;
                        break;
                }
            }
            else
            {
                // Turning inUse off hides all three overlays whatever skillNumber is.
                imageLockSkill1.enabled = false;
                imageLockSkill2.enabled = false;
                imageLockSkill3.enabled = false;
            }
        }

        public bool IsUsingSpecificSkill (int skillNumber)
        {
            // Infers the active skill from the overlay pattern IsSkillInUse leaves. After
            // IsSkillInUse(true, 2), overlays 1 and 3 are on and 2 is off, so this returns true
            // only for 2. With all three on, as after the default case, every number returns
            // false.
            switch (skillNumber)
            {
                case 1:
                    return !imageLockSkill1.enabled && imageLockSkill2.enabled && imageLockSkill3.enabled;               
                case 2:
                    return imageLockSkill1.enabled && !imageLockSkill2.enabled && imageLockSkill3.enabled;                
                case 3:
                    return imageLockSkill1.enabled && imageLockSkill2.enabled && !imageLockSkill3.enabled;              
                default:
                    break;
            }
            return false;
        }

        public void AddCharacterJumpListener(UnityAction action)
        {
            // Found on first use and then cached in the field.
            if(btnJump == null)
            {
                btnJump = GameObject.Find("Canvas Controller/Button Jump").GetComponent<EventTrigger>();
            }    
            // Removing first clears any earlier action and takes the entry out of the trigger
            // list, so the list never holds this entry twice.
            RemoveCharacterJumpListener(); 
            entryJump.eventID = EventTriggerType.PointerDown;
            // The event data is ignored, and the action fires on pointer down rather than on
            // release.
            entryJump.callback.AddListener(eventData => { action(); });
            btnJump.triggers.Add(entryJump);
        }

        public void AddCharacterAttackListener(UnityAction action)
        {
            if (btnAttack == null)
            {
                btnAttack = GameObject.Find("Canvas Controller/Button Attack").GetComponent<EventTrigger>();
            }
            RemoveCharacterAttackListener();
            entryAttack.eventID = EventTriggerType.PointerDown;
            entryAttack.callback.AddListener(eventData => { action(); });
            btnAttack.triggers.Add(entryAttack);
        }

        public void AddCharacterSkill1Listener(UnityAction action)
        {
            if (btnSkill1 == null)
            {
                btnSkill1 = GameObject.Find("Canvas Controller/Button Skill 1").GetComponent<EventTrigger>();
            }
            RemoveCharacterSkill1Listener();
            entrySkill1.eventID = EventTriggerType.PointerDown;
            entrySkill1.callback.AddListener(eventData => { action(); });
            btnSkill1.triggers.Add(entrySkill1);
        }

        public void AddCharacterSkill2Listener(UnityAction action)
        {
            if (btnSkill2 == null)
            {
                btnSkill2 = GameObject.Find("Canvas Controller/Button Skill 2").GetComponent<EventTrigger>();
            }
            RemoveCharacterSkill2Listener();
            entrySkill2.eventID = EventTriggerType.PointerDown;
            entrySkill2.callback.AddListener(eventData => { action(); });
            btnSkill2.triggers.Add(entrySkill2);
        }

        public void AddCharacterSkill3Listener(UnityAction action)
        {
            if (btnSkill3 == null)
            {
                btnSkill3 = GameObject.Find("Canvas Controller/Button Skill 3").GetComponent<EventTrigger>();
            }
            RemoveCharacterSkill3Listener();
            entrySkill3.eventID = EventTriggerType.PointerDown;
            entrySkill3.callback.AddListener(eventData => { action(); });
            btnSkill3.triggers.Add(entrySkill3);
        }

        public void RemoveCharacterAttackListener()
        {
            // Clears the shared entry's callbacks and takes it out of the button's trigger list;
            // removing an entry not in the list leaves the list unchanged.
            entryAttack.callback.RemoveAllListeners();
            btnAttack.triggers.Remove(entryAttack);
        }

        public void RemoveCharacterJumpListener()
        {
            entryJump.callback.RemoveAllListeners();
            btnJump.triggers.Remove(entryJump);
        }

        public void RemoveCharacterSkill1Listener()
        {
            entrySkill1.callback.RemoveAllListeners();
            btnSkill1.triggers.Remove(entrySkill1);
        }

        public void RemoveCharacterSkill2Listener()
        {
            entrySkill2.callback.RemoveAllListeners();
            btnSkill2.triggers.Remove(entrySkill2);
        }

        public void RemoveCharacterSkill3Listener()
        {
            entrySkill3.callback.RemoveAllListeners();
            btnSkill3.triggers.Remove(entrySkill3);
        }
    }

}
