/*
 * Shows each timed effect as an icon whose cover image fills from 0 to 1 over the effect's
 * duration, then runs the given action and hides the icon. Slots 0 to 3 are fixed for the
 * character skill, magnet, double score and double gold. Other items find their slot by
 * eGameplayItem, and the overload without an item takes the first hidden slot. Game state changes
 * clear slots: entering a portal ends the character skill and rebirth ends them all, in both cases
 * by killing tweens without running their actions.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Gameplay;

namespace Gameplay
{
    public class DurationSkillManager : MonoBehaviour
    {
        public List<IconDurationShow> listIconDuration;

        private void Awake()
        {
            // Subscribes to the static state event for the object's lifetime; OnDestroy removes
            // the handler so the event holds no reference to a destroyed manager.
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        private void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.COMEINPORTAL:
                    this.KillCharacterDurationSkill();
                    break;
                case GameState.REBORN:
                    this.KillAllTweener();
                    break;
            }
        }

        private void KillAllTweener()
        {
            for (int i = 0; i < this.listIconDuration.Count; i++)
            {
                // Kill(false) stops the fill without completing it, so the stored action does not
                // run.
                this.listIconDuration[i].durationTweener.Kill(false);
                this.listIconDuration[i].skillIcon.gameObject.SetActive(false);
            }
        }

        public void MakeDurationEffect(Sprite skillIcon, float duration, UnityAction action)
        {
            // Uses the first slot whose icon is hidden. If every slot is active, nothing is shown
            // and the action never runs.
            for (int i = 0; i < this.listIconDuration.Count; i++)
            {
                if (!this.listIconDuration[i].skillIcon.gameObject.activeSelf)
                {
                    this.listIconDuration[i].skillIcon.sprite = skillIcon;
                    this.listIconDuration[i].durationCover.fillAmount = 0;
                    this.listIconDuration[i].skillIcon.gameObject.SetActive(true);
                    // The callback captures i, and the break right after this assignment leaves i
                    // at this slot's index.
                    this.listIconDuration[i].durationTweener =
                        this.listIconDuration[i].durationCover.DOFillAmount(1, duration).OnComplete(() =>
                        {
                            // The action runs before the icon hides, once the fill reaches 1 after
                            // duration seconds.
                            action();
                            this.listIconDuration[i].skillIcon.gameObject.SetActive(false);
                        });
                    break;
                }
            }
        }

        public void MakeDurationEffect(EGameplayItem eItem, Sprite skillIcon, float duration, UnityAction action)
        {
            switch (eItem)
            {
                case EGameplayItem.CHARACTERSKILL:
                    this.listIconDuration[0].skillIcon.sprite = skillIcon;
                    this.listIconDuration[0].durationCover.fillAmount = 0;
                    this.listIconDuration[0].skillIcon.gameObject.SetActive(true);
                    this.listIconDuration[0].durationTweener =
                        this.listIconDuration[0].durationCover.DOFillAmount(1, duration).OnComplete(() =>
                        {
                            action();
                            this.listIconDuration[0].skillIcon.gameObject.SetActive(false);
                        });
                    break;
                case EGameplayItem.MAGNET:
                    // Killing the running tween first makes a repeat pickup restart the timer. A
                    // magnet at 3 of 10 seconds that is picked up again runs a fresh 10 seconds,
                    // and the first pickup's action is dropped.
                    this.listIconDuration[1].durationTweener.Kill(false);
                    this.listIconDuration[1].skillIcon.sprite = skillIcon;
                    this.listIconDuration[1].durationCover.fillAmount = 0;
                    this.listIconDuration[1].skillIcon.gameObject.SetActive(true);
                    this.listIconDuration[1].durationTweener = this.listIconDuration[1].durationCover.DOFillAmount(1, duration).OnComplete(() =>
                    {
                        action();
                        this.listIconDuration[1].skillIcon.gameObject.SetActive(false);
                    });
                    break;
                case EGameplayItem.DUALSCORE:
                    this.listIconDuration[2].durationTweener.Kill(false);
                    this.listIconDuration[2].skillIcon.sprite = skillIcon;
                    this.listIconDuration[2].durationCover.fillAmount = 0;
                    this.listIconDuration[2].skillIcon.gameObject.SetActive(true);
                    this.listIconDuration[2].durationTweener = this.listIconDuration[2].durationCover.DOFillAmount(1, duration).OnComplete(() =>
                    {
                        action();
                        this.listIconDuration[2].skillIcon.gameObject.SetActive(false);
                    });
                    break;
                case EGameplayItem.DUALGOLD:
                    this.listIconDuration[3].durationTweener.Kill(false);
                    this.listIconDuration[3].skillIcon.sprite = skillIcon;
                    this.listIconDuration[3].durationCover.fillAmount = 0;
                    this.listIconDuration[3].skillIcon.gameObject.SetActive(true);
                    this.listIconDuration[3].durationTweener = this.listIconDuration[3].durationCover.DOFillAmount(1, duration).OnComplete(() =>
                    {
                        action();
                        this.listIconDuration[3].skillIcon.gameObject.SetActive(false);
                    });
                    break;
                default:
                    // Items without a fixed slot use the first slot tagged with the same
                    // eGameplayItem. If none matches, nothing is shown.
                    for (int i = 0; i < this.listIconDuration.Count; i++)
                    {
                        if (this.listIconDuration[i].eGameplayItem == eItem)
                        {
                            this.listIconDuration[i].durationTweener.Kill(false);
                            this.listIconDuration[i].skillIcon.sprite = skillIcon;
                            this.listIconDuration[i].durationCover.fillAmount = 0;
                            this.listIconDuration[i].skillIcon.gameObject.SetActive(true);
                            this.listIconDuration[i].durationTweener = 
                                this.listIconDuration[i].durationCover.DOFillAmount(1, duration).OnComplete(() => 
                                {
                                    action();
                                    this.listIconDuration[i].skillIcon.gameObject.SetActive(false);
                                });
                            break;
                        }
                    }
                    break;
            }
        }

        public void KillCharacterDurationSkill()
        {
            this.listIconDuration[0].skillIcon.gameObject.SetActive(false);
            // Hides slot 0 and stops its fill without running its action.
            this.listIconDuration[0].durationTweener.Kill(false);
        }

        public void KillPowerUpDurationSKill(EGameplayItem eItem)
        {
            switch (eItem)
            {
                case EGameplayItem.MAGNET:
                    // Complete jumps the fill to its end and fires OnComplete, so unlike the kills
                    // elsewhere, the magnet's action runs and its icon hides at once.
                    this.listIconDuration[1].durationTweener.Complete();
                    break;
            }
        }
    }

    [System.Serializable]
    public class IconDurationShow
    {
        public Image skillIcon;
        public Image durationCover;
        public Tweener durationTweener;
        public EGameplayItem eGameplayItem;
    }
}
