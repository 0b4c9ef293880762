/*
 * Runs a timed skill that swaps the player's attack input for a guitar animation and fires pooled
 * sonic waves. OnTriggerSkill replaces the attack listener, shortens the base attack cooldown and
 * starts the music. FireSonicWave, a public entry point, sends a single wave on most calls and a
 * fan of numberOfBigWave waves on every (maxSingleWave + 1)th call. DeactiveSkill,
 * SuddenInterruptSkill and SilentShoutCallback hand attack input back to PlayerBaseAttack and call
 * its GetSkillData. Portal, boss-finish and rebirth states also disable every pooled wave one per
 * frame, while LOSE only silences the music.
 */
using System.Collections;
using System.Collections.Generic;
using Mad.Core;
using Mad2D;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Mad.Pool;

namespace Gameplay
{

    public class SonicWaveSkill : CharacterSkill
    {
        public AnimationEventTrigger animModelStickEvent;

        [SerializeField]
        private List<MultiSwordBullet> sonicWavePool;

        /// <summary>
        /// Counts waves since the last fan; it is reset on trigger and after each fan.
        /// </summary>
        private int waveNumber = 0;
        [SerializeField]
        private Transform sourcePosition;

        [SerializeField]
        private GameObject fxMusic;

        [SerializeField]
        private PlayerBaseAttack playerBaseAttack;

        private Animator playerAnim;

        private PlayerMovement playerMovement;

        private Transform playerTrans;

        [Header("Override Attack Cooldown")]
        [SerializeField]
        private float overrideBaseAttackCooldown = .2f;
        private int makeWaveClip = Animator.StringToHash("Make wave");
        /// <summary>
        /// Number of single waves fired before the next call fires a fan instead.
        /// </summary>
        [SerializeField]
        private int maxSingleWave =2;
        [SerializeField]
        private int numberOfBigWave = 3;

        protected override void Awake()
        {
            base.Awake();
            // GetComponents reads stickmanController after base.Awake has run, and GenerateBullet
            // follows it.
            GetComponents();
            GenerateBullet();
           GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void GetComponents()
        {
            // These lookups overwrite any serialized PlayerBaseAttack with the one found in the
            // scene; playerTrans is then taken from the PlayerMovement found here.
            playerBaseAttack = FindObjectOfType(typeof(PlayerBaseAttack)) as PlayerBaseAttack;
            playerMovement = FindObjectOfType(typeof(PlayerMovement)) as PlayerMovement;
            playerAnim = stickmanController.anim;
            playerTrans = playerMovement.trans;
        }

        private void GenerateBullet()
        {
            for (var i = 0; i < sonicWavePool.Count; i++)
            {
                sonicWavePool[i].InitBullet();
                // Every bullet starts out moving right; single waves set this again each time they
                // fire.
                sonicWavePool[i].moveRotation = Vector3.right;
            }
        }

        protected override void OnTriggerSkill()
        {
            if (!IsAvailable()) return;
            base.OnTriggerSkill();
            // Clears the existing attack listeners before adding the guitar handler, so taps now
            // run MakePlayGuitarAnimation instead of the base attack.
            playerInput.RemoveCharacterAttackListener();
            playerInput.AddCharacterAttackListener(MakePlayGuitarAnimation);
            // Base attacks use the 0.2 s override while the skill is up; the ending paths call
            // GetSkillData afterwards.
            ComponentCacher.Instance.PlayerBaseAttack.OverrideAttackCooldown(overrideBaseAttackCooldown);
            StickmanController.isStrikeHit = true;
            waveNumber = 0;
            fxMusic.SetActive(true);
            SoundManager.PlaySound(mainSound);
        }

        protected override void DeactiveSkill()
        {
            base.DeactiveSkill();
            playerInput.RemoveCharacterAttackListener();
            // Restores the base attack listener that was removed on trigger.
            playerBaseAttack.SetPlayerAttackListener();
            playerBaseAttack.GetSkillData();
            fxMusic.SetActive(false);
            SoundManager.StopSound(mainSound);
        }

        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.COMEINPORTAL:
                    SuddenInterruptSkill();
                    // SuddenInterruptSkill calls StopAllCoroutines, so the pool clear-out starts
                    // only after it, which keeps the clear-out from being stopped.
                    StartCoroutine(DeactivateAllSonicWave());
                    break;
                case GameState.FINISHBOSS:
                    SuddenInterruptSkill();
                    StartCoroutine(DeactivateAllSonicWave());
                    break;
                case GameState.REBORN:
                    SuddenInterruptSkill();
                    StartCoroutine(DeactivateAllSonicWave());
                    break;
                case GameState.LOSE:
                    // On LOSE the skill is not interrupted; only the music effect and the sound
                    // stop.
                    fxMusic.SetActive(false);
                    SoundManager.StopSound(mainSound);
                    break;
            }
        }
        private void MakePlayGuitarAnimation()
        {
            // Taps that the base attack rejects do nothing, so the base attack's checks also gate
            // the guitar.
            if (!playerBaseAttack.CheckForValidToAttack())
                return;
            playerAnim.SetTrigger(makeWaveClip);
            if (playerMovement.isGrounded)
            {
                stickmanController.CurrentState = stickmanController.runAttackState;
            }
            else
            {
                stickmanController.CurrentState = stickmanController.jumpAttackState;

            }
            playerBaseAttack.ShowCooldownUI();

        }

        public void FireSonicWave()
        {
            if (SoundManager.soundOn)
            {
            }
            StickmanController.BladeNumber = Random.Range(1, 3);
            StickmanController.isStrikeHit = true;
            // With maxSingleWave 2, calls one and two fire single waves, and call three resets the
            // count and fires the fan.
            waveNumber++;
            if (waveNumber > maxSingleWave)
            {
                waveNumber = 0;
                for (var j = 0; j < numberOfBigWave; j++)
                    for (var i = 0; i < sonicWavePool.Count; i++)
                    {
                        if (!sonicWavePool[i].IsObjectActive())
                        {
                            // With three big waves the middle index is 1, so j 0, 1 and 2 sit at x
                            // offsets 0.7, 1 and 0.7 and at y offsets +1, 0 and -1 from the
                            // source, forming a forward-pointing arrow.
                            sonicWavePool[i].SetPosition(new Vector3(playerTrans.position.x + 1f - 0.3f * System.Math.Abs((numberOfBigWave - 1) / 2f - j), sourcePosition.position.y + (numberOfBigWave - 1) / 2f - j, 0));
                            // Fan waves get the source position through SetMoveFrom, in place of
                            // the fixed right direction that single waves get.
                            sonicWavePool[i].SetMoveFrom(sourcePosition.position);
                            sonicWavePool[i].ActivateGameObject();
                            break;
                        }
                    }
                return;
            }
            // Each wave takes the first bullet not reported active; with none free the wave is
            // skipped, but the count has still advanced.
            for (var i = 0; i < sonicWavePool.Count; i++)
            {
                if (!sonicWavePool[i].IsObjectActive())
                {
                    sonicWavePool[i].SetPosition(new Vector3(playerTrans.position.x + 1f, sourcePosition.position.y, 0));
                    sonicWavePool[i].SetMoveRotation(Vector3.right);
                    sonicWavePool[i].ActivateGameObject();
                    break;
                }
            }
        }
        protected override void SuddenInterruptSkill()
        {
            base.SuddenInterruptSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            StickmanController.isStrikeHit = false;
            playerInput.RemoveCharacterAttackListener();
            playerBaseAttack.SetPlayerAttackListener();
            StopAllCoroutines();
            playerBaseAttack.GetSkillData();
            fxMusic.SetActive(false);
            SoundManager.StopSound(mainSound);
        }

        IEnumerator DeactivateAllSonicWave()
        {
            for (var i = 0; i < sonicWavePool.Count; i++)
            {
                // Disabling one bullet per frame spreads the work over several frames.
                sonicWavePool[i].gameObject.SetActive(false);
                yield return null;
            }
        }

        protected override void SilentShoutCallback(float duration)
        {
            // Acts only while this skill is the one in use, and it ends the duration timer first.
            if (!playerInput.IsUsingSpecificSkill(skillNumber)) return;
            durationSkillManager.KillCharacterDurationSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            StickmanController.isStrikeHit = false;
            playerInput.RemoveCharacterAttackListener();
            playerBaseAttack.SetPlayerAttackListener();
            playerBaseAttack.GetSkillData();
            fxMusic.SetActive(false);
            SoundManager.StopSound(mainSound);
        }
    }
}
