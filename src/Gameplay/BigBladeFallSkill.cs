/*
 * Drops pooled blades near the camera at a fixed interval for the skill's duration, and places a
 * landing effect and sound where each one lands. Awake gives every pooled FallBlade a reference
 * back to this skill and detaches the effect transforms, so a landing blade can call
 * GenerateDirEffect with its x. OnTriggerSkill starts FallBladeCoroutine, which activates at most
 * one idle blade per tick through FallDown. Game state changes and a silent shout cut the drops
 * short in different ways: they stop coroutines, hide the blades or zero the remaining time that
 * the loop reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class BigBladeFallSkill : CharacterSkill
    {
        /// <summary>
        /// Seconds between drops; the same amount is taken off the remaining time on each tick.
        /// </summary>
        public float delayFall;
        
        /// <summary>
        /// A blade counts as free while its GameObject is inactive, so the pool size limits how
        /// many blades can be in flight at once.
        /// </summary>
        [SerializeField]
        private List<FallBlade> fallBladePool = new List<FallBlade>();
        
        /// <summary>
        /// Shared with SilentShoutCallback, which sets it to zero so the drop loop ends at its next
        /// check.
        /// </summary>
        private float fallBladeDurationLeft;

        /// <summary>
        /// Landing effects; each landing moves and shows the first inactive one.
        /// </summary>
        public List<Transform> listDirEffect;


        /// <summary>
        /// Kept so that the LOSE branch can stop just this loop.
        /// </summary>
        private IEnumerator fallBladeCoroutine;

        /// <summary>
        /// Tried in order; the first source that is not playing is used, so landings that overlap
        /// can each sound.
        /// </summary>
        public List<AudioSource> asSFXMuaKiem;
        
        protected override void Awake()
        {
            base.Awake();
            // This must run before any trigger, because FallBlade needs its cached references
            // before FallDown or Update runs.
            GenerateBlade();
            InitDirEffect();
            
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void GenerateBlade()
        {
            for (int i = 0; i < fallBladePool.Count; i++)
            {
                fallBladePool[i].CacheComponent(this);
            }
        }

        private void InitDirEffect()
        {
            for (int i = 0; i < listDirEffect.Count; i++)
            {
                // Detached so that placed effects stay put when this object moves.
                listDirEffect[i].parent = null;
            }
        }

        protected override void OnTriggerSkill()
        {
            if (!IsAvailable()) return;
            
            base.OnTriggerSkill();
            
            // Stored before it starts, so a later StopCoroutine targets this instance.
            fallBladeCoroutine = FallBladeCoroutine();
            StartCoroutine(fallBladeCoroutine);
        }

        private IEnumerator FallBladeCoroutine()
        {
            // Example: with duration 3 and delayFall 0.5, the loop runs at 3, 2.5, 2, 1.5, 1 and
            // 0.5, which is six ticks.
            fallBladeDurationLeft = duration;
            while (fallBladeDurationLeft > 0)
            {
                for (int i = 0; i < fallBladePool.Count; i++)
                {
                    // Only the first inactive blade drops; if every blade is active, this tick
                    // drops nothing.
                    if (!fallBladePool[i].gameObject.activeSelf)
                    {
                        fallBladePool[i].FallDown();
                        break;
                    }
                }

                yield return new WaitForSeconds(delayFall);
                // The time is taken off after the wait, so a zero written during the wait ends the
                // loop here.
                fallBladeDurationLeft -= delayFall;
            }
        }

		private void GameStateCallback(GameState state)
		{
			switch(state)
			{
				case GameState.COMEINPORTAL:
					SuddenInterruptSkill();
                    StartCoroutine(DeactiveAllBlade());
					break;
                case GameState.LOSE:
                    // LOSE only halts new drops; blades already falling keep moving.
                    if(fallBladeCoroutine != null) StopCoroutine(fallBladeCoroutine);
                    break;
				case GameState.REBORN:
					SuddenInterruptSkill();
                    StartCoroutine(DeactiveAllBlade());
					break;
                case GameState.FINISHBOSS:
                    SuddenInterruptSkill();
                    break;
			}
		}

		protected override void SuddenInterruptSkill()
		{
			base.SuddenInterruptSkill();
			playerInput.IsSkillInUse(false, skillNumber);
            // This only stops coroutines on this component; DeactiveOnPassScreen runs on each
            // FallBlade and goes on.
            StopAllCoroutines();            
		}

        IEnumerator DeactiveAllBlade()
        {
            // Deactivating a blade also stops its DeactiveOnPassScreen coroutine, because Unity
            // stops coroutines when a GameObject goes inactive.
            for(int i = 0; i < fallBladePool.Count; i++)
            {
                fallBladePool[i].gameObject.SetActive(false);
            }
            yield return new WaitForFixedUpdate();
        }

        public void GenerateDirEffect(float x)
        {
            MakeSFXMuaKiem();
            for (int i = 0; i < listDirEffect.Count; i++)
            {
                if (!listDirEffect[i].gameObject.activeSelf)
                {
                    // x comes from the blade's landing point; y is fixed. If no effect is free,
                    // the sound still plays but nothing is shown.
                    listDirEffect[i].position = new Vector3(x, -2.8f, 0f);
                    listDirEffect[i].gameObject.SetActive(true);
                    return;
                }
            }
        }

        private void MakeSFXMuaKiem()
        {
            if (!SoundManager.soundOn) return;
            for (int i = 0; i < asSFXMuaKiem.Count; i++)
            {
                if (!asSFXMuaKiem[i].isPlaying)
                {
                    asSFXMuaKiem[i].Play();
                    break;
                }
            }
        }

        protected override void SilentShoutCallback(float duration)
        {
            if (!playerInput.IsUsingSpecificSkill(skillNumber))
            {
                return;
            }
            
            durationSkillManager.KillCharacterDurationSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            // This ends FallBladeCoroutine after its current wait instead of stopping it at once.
            fallBladeDurationLeft = 0f;
        }
    }
}
