/*
 * Keeps a boss's health and its on-screen bar in step, and plays the boss's hit, explosion and
 * screen-flash effects. On enable, health is set from the per-stage list, and every write through
 * the CurrentHealth property also updates the bar's text and fill. GetDamaged lowers health,
 * raises the damage and out-of-health events, and hides the bar when health reaches zero. Update
 * reads bossTrans, which only CacheComponent sets, so CacheComponent must run before the first
 * Update.
 */
using System.Collections.Generic;
using DG.Tweening;
using Gameplay.Character;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
	public class BossHealth : Stat
	{
		protected BossController bossController;

		private Transform bossTrans;

		public Transform healBarTrans;
		public Image valueBar;

		public Text valueText;

		public Image flashScreen;

		/// <summary>
		/// Indexed by stage number minus one, so stage 1 reads element 0 and stage 3 reads element
		/// 2.
		/// </summary>
		[SerializeField] private List<int> maxHealthStage = new List<int> (10);

		public List<GameObject> listBlood;
		public float offsetYPosition;

		public override void OnAwakeComponent ()
		{
			bossController = GetComponent<BossController> ();
		}

		public void CacheComponent ()
		{
			bossTrans = GetComponent<Transform> ();
		}

		private void Update ()
		{
			// Places the bar at the boss's local position scaled by 90. For example, a boss at (2,
			// 1) with offsetYPosition 0.5 puts the bar at (180, 135, 0).
			healBarTrans.localPosition = new Vector3 (bossTrans.localPosition.x * 90,
				(bossTrans.localPosition.y + offsetYPosition) * 90, 0);
		}

		public override void OnEnableComponent ()
		{
			base.OnEnableComponent ();
			SetHealthOnAppear ();
		}

		private void MakeBloodOnHitEffect ()
		{
			SoundManager.Vibrate ();
			// Shows the first inactive blood object and stops there. If every blood object is
			// already active, the call only vibrates.
			for (int i = 0; i < listBlood.Count; i++)
			{
				if (!listBlood[i].activeSelf)
				{
					listBlood[i].SetActive (true);
					return;
				}
			}
		}

		public override void OnGameStateChanged (GameState gameState)
		{
			if (gameState != GameState.REBORN)
			{
				return;
			}

			// REBORN is the only state handled here, and it adds one point of health. It writes
			// the base property, so the bar's text and fill are not redrawn.
			base.CurrentHealth += 1;
		}

		public void SetHealthOnAppear ()
		{
			// Sets originHealth before CurrentHealth, because the setter uses originHealth as the
			// bar's denominator.
			originHealth = maxHealthStage[ComponentCacher.Instance.StageManager.CurrentStageData - 1];
			CurrentHealth = originHealth;
		}

		public void SetBeginHealthBarValue (int beginValue)
		{
			originHealth = beginValue;
		}

		/// <summary>
		/// Hides the base property so that writes made through a BossHealth reference also redraw
		/// the bar. Writes made through a Stat reference skip the redraw.
		/// </summary>
		public new int CurrentHealth
		{
			get
			{
				return base.CurrentHealth;
			}

			set
			{
				base.CurrentHealth = value;
				SetVisualCurrentHealth (value);
			}
		}

		private void SetVisualCurrentHealth (int value)
		{
			// For example, 30 health with an originHealth of 120 shows "30/120" with a fill of
			// 0.25.
			valueText.text = value + "/" + originHealth;
			valueBar.fillAmount = (float) value / (float) originHealth;
		}

		public override void GetDamaged (int damage)
		{
			// The damage event fires even when the boss is already at zero health. The guard below
			// then ignores the damage itself.
			onGetDamaged.Invoke ();

			if (!(CurrentHealth > 0))
			{
				return;
			}

			CurrentHealth -= damage;
			SoundManager.Instance.MakeSFXEnemySound (1);

			// Health can go below zero. For example, 5 health taking 8 damage leaves -3, which
			// still fires onRunOutOfHealth once, because later hits stop at the guard above.
			if (CurrentHealth > 0)
			{
				return;
			}

			onRunOutOfHealth.Invoke ();
			healBarTrans.gameObject.SetActive (false);
		}

		public void HideTheHealthBar ()
		{
			healBarTrans.gameObject.SetActive (false);
		}
        

		public void GenerateExplosionEffect ()
		{
			MakeFlashScreenEffect (0.5f);
			ComponentCacher.Instance.StuffGenerater.DoBossExploseEffect (bossTrans.position);
			// The boss-clear effect plays only when the stage manager's numberOfBoss count is
			// zero.
			if (ComponentCacher.Instance.StageManager.numberOfBoss == 0)
			{
				ComponentCacher.Instance.StuffGenerater.DoBossClearEffect (bossTrans.position);
			}
			SoundManager.Vibrate ();
		}

		public void MakeFlashScreenEffect (float duration)
		{
			flashScreen.enabled = true;
			// A zero-length fade snaps the overlay to full opacity. It then fades out over the
			// given duration after a 0.15 s delay, and the image is switched off when the fade
			// ends.
			flashScreen.DOFade (1, 0);
			flashScreen.DOFade (0, duration).SetDelay (0.15f).OnComplete (() => { flashScreen.enabled = false; });
		}

		public void SetActiveHealthBar ()
		{
			healBarTrans.gameObject.SetActive(true);
		}
	}
}
