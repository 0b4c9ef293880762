/*
 * Builds a character from a body part and a stat part that sit as components on the same object.
 * Character.Awake finds both, hooks its own handlers to the stat's events, then initialises and
 * wakes the body before the stat. Body registers its soft-body collider in the impactable registry
 * and turns it off when the stat runs out of health. Stat tracks health, raises damage or death
 * callbacks, and refills on every enable. Game-state changes fan out from Character to both parts,
 * but only while the "Gameplay" scene is loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Gameplay.Character
{
    public class Body : MonoBehaviour, IBodyComponent
    {
        [SerializeField] private Transform bodyPivot;
        [SerializeField] private Transform bodyCenter;
        [SerializeField] private BoxCollider2D softBody;

        protected ICharacter character;

        public Transform BodyPivot
        {
            get { return bodyPivot; }
        }

        public Transform BodyCenter
        {
            get { return bodyCenter; }
        }

        public BoxCollider2D SoftBody
        {
            get { return softBody; }
        }

        public virtual void InitComponent(ICharacter character)
        {
            this.character = character;
            // Needs Stat to be set already, which Character.Awake ensures by running GetComponents
            // before InitComponents.
            this.character.Stat.OnRunOutOfHealth += OnRunOutOfHealth;
            // Registers the soft body so skill hits on this collider resolve to the character; the
            // registry keeps the first owner it sees for a collider.
            DefinedImpactableObject.DefineImpactableObject(softBody, character);
        }

        protected virtual void OnRunOutOfHealth()
        {
            EnableSoftBody(false);
        }

        public virtual void OnAwakeComponent()
        {
        }

        public virtual void OnEnableComponent()
        {
            // Turns back on the collider that was turned off at death, so a re-enabled character
            // can be hit again.
            EnableSoftBody(true);
        }

        public virtual void OnStartComponent()
        {
        }

        public virtual void OnGameStateChanged(GameState gameState)
        {
        }

        public virtual void EnableSoftBody(bool isEnable)
        {
            softBody.enabled = isEnable;
        }
    }

    public class Character : MonoBehaviour, ICharacter
    {
        protected IBodyComponent body;

        public IBodyComponent Body
        {
            get { return body; }
        }

        protected IStatComponent stat;

        public IStatComponent Stat
        {
            get { return stat; }
        }

        protected ICharacter character;

        /// <summary>
        /// Order matters: handlers are hooked to the stat events before InitComponents runs, so
        /// Character's OnRunOutOfHealth is subscribed ahead of Body's and is invoked first.
        /// </summary>
        protected virtual void Awake()
        {
            GetComponents();
            InitComponents();
            AwakeComponents();
            SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
            GameStateManager.gameStateChanged += OnGameStateChanged;
        }

        protected virtual void SceneManagerOnSceneLoaded(Scene arg0, LoadSceneMode arg1)
        {
            // Removing before adding keeps a single subscription when the scene loads again;
            // removing a handler that isn't attached does nothing.
            if (string.Equals(arg0.name, "Gameplay"))
            {
                GameStateManager.gameStateChanged -= OnGameStateChanged;
                GameStateManager.gameStateChanged += OnGameStateChanged;
            }
            else
            {
                GameStateManager.gameStateChanged -= OnGameStateChanged;
                // Any other scene detaches the character from game-state events and hides it.
                if (gameObject.activeInHierarchy)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        protected virtual void OnEnable()
        {
            EnableComponents();
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
            SceneManager.sceneLoaded -= SceneManagerOnSceneLoaded;
            GameStateManager.gameStateChanged -= OnGameStateChanged;
        }

        protected virtual void OnGameStateChanged(GameState gameState)
        {
            if (body != null)
            {
                body.OnGameStateChanged(gameState);
            }

            if (stat != null)
            {
                stat.OnGameStateChanged(gameState);
            }
        }

        protected virtual void OnRunOutOfHealth()
        {
        }

        protected virtual void OnGetDamaged()
        {
        }

        protected virtual void GetComponents()
        {
            // Either part may be missing, which is why every later call checks for null.
            body = GetComponent<IBodyComponent>();
            stat = GetComponent<IStatComponent>();
            if (stat != null)
            {
                stat.OnRunOutOfHealth += OnRunOutOfHealth;
                stat.OnGetDamaged += OnGetDamaged;
            }
        }

        protected virtual void InitComponents()
        {
            if (body != null)
            {
                body.InitComponent(this);
            }

            if (stat != null)
            {
                stat.InitComponent(this);
            }
        }

        protected virtual void AwakeComponents()
        {
            if (body != null)
            {
                body.OnAwakeComponent();
            }

            if (stat != null)
            {
                stat.OnAwakeComponent();
            }
        }

        protected virtual void EnableComponents()
        {
            if (body != null)
            {
                body.OnEnableComponent();
            }

            if (stat != null)
            {
                stat.OnEnableComponent();
            }
        }

        public virtual ICharacter CharacterComponents
        {
            get { return this; }
        }
    }

    public class Stat : MonoBehaviour, IStatComponent
    {
        protected ICharacter character;

        [SerializeField] protected int originHealth;
        [SerializeField] protected int currentHealth;
        [SerializeField] protected bool canBeHit;

        /// <summary>
        /// Defaults for a new component are one health point and hittable; values saved on the
        /// component replace them when it loads.
        /// </summary>
        public Stat()
        {
            originHealth = 1;
            canBeHit = true;
        }

        /// <summary>
        /// Starts as an empty action so it can be invoked with no subscribers.
        /// </summary>
        protected System.Action onRunOutOfHealth = () => { };

        public System.Action OnRunOutOfHealth
        {
            get { return onRunOutOfHealth; }
            set { onRunOutOfHealth = value; }
        }

        protected System.Action onGetDamaged = () => { };

        public System.Action OnGetDamaged
        {
            get { return onGetDamaged; }
            set { onGetDamaged = value; }
        }

        public virtual int CurrentHealth
        {
            get { return currentHealth; }
            set { currentHealth = value; }
        }

        public virtual bool CanBeHit
        {
            get { return canBeHit; }
            set { canBeHit = value; }
        }

        /// <summary>
        /// Sets only the maximum; current health picks it up at the next enable, and GetHealth uses
        /// it as the cap.
        /// </summary>
        public virtual void SetHealth(int health)
        {
            originHealth = health;
        }

        public virtual void InitComponent(ICharacter character)
        {
            this.character = character;
        }

        public virtual void OnAwakeComponent()
        {
        }

        public virtual void OnEnableComponent()
        {
            // Each enable refills health to the maximum.
            currentHealth = originHealth;
        }

        public virtual void OnStartComponent()
        {
        }

        public virtual void GetDamaged(int damage)
        {
            // A dead stat ignores further hits, so the death callback fires once per life.
            if (currentHealth <= 0)
            {
                return;
            }

            // With maximum 3, damage 2 leaves 1 and fires onGetDamaged; another 2 gives -1, which
            // is clamped to 0 and fires onRunOutOfHealth.
            currentHealth -= damage;
            if (currentHealth <= 0)
            {
                currentHealth = 0;
                onRunOutOfHealth();
            }
            else
            {
                onGetDamaged();
            }
        }

        public virtual void GetHealth(int heal)
        {
            // Caps at the maximum: health 1, heal 5 and maximum 3 give 3.
            CurrentHealth = Mathf.Min(currentHealth + heal, originHealth);
        }

        public virtual void OnGameStateChanged(GameState gameState)
        {
        }
    }
}
