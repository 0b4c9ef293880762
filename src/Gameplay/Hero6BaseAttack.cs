/*
 * Fires the hero's basic shot and dispatches each damage call to the hero's skills. FireType
 * decides what MakeDamage does. Normal fire launches a pooled projectile and plays a random shot
 * sound, while rocket and storm fire only raise the events the rocket and bullet storm skills
 * listen to. Those skills switch FireType when they trigger and back to normal when they end, and
 * the setter keeps the animator's weapon flag in step.
 */
using DG.Tweening;
using Gameplay.Projectile;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Gameplay
{
	public class Hero6BaseAttack : PlayerBaseAttack
	{
		/// <summary>
		/// Name of the animator bool that the FireType setter toggles.
		/// </summary>
		private string hardWeapon = "HardWeapon";

		[SerializeField]
		private GameObject projectilePrefab;

		[SerializeField]
		private Transform launchPos;

		[SerializeField]
		private float speedMultiplier = 2f;

		[SerializeField]
		private float timeLife = 0.3f;

		public const int normalFire = 0;
		public const int rocketFire = 1;
		public const int stormFire = 2;

		private int fireType;

		public UnityEvent onRocketLaunch = new UnityEvent();
		public UnityEvent onStormLaunch = new UnityEvent();

		private List<GameObject> projectilePool = new List<GameObject>();

		[SerializeField]
		private AudioSource[] sfxNormalShot;

		public int FireType
		{
			get
			{
				return fireType;
			}
			set
			{
				fireType = value;

				// Storm fire leaves the animator flag unchanged: only rocket fire sets it and only
				// normal fire clears it.
				if (value == rocketFire)
				{
					playerComponents.PlayerAnimator.SetBool(hardWeapon, true);
				}
				else if (value == normalFire)
				{
					playerComponents.PlayerAnimator.SetBool(hardWeapon, false);
				}
			}
		}

		public override void MakeDamage()
		{
			// A fireType other than the three constants makes MakeDamage do nothing.
			switch (fireType)
			{
				case normalFire:
					LaunchProjectile();
					PlayMainSound();
					break;

				case rocketFire:
					onRocketLaunch.Invoke();
					break;

				case stormFire:
					onStormLaunch.Invoke();
					break;
			}
		}

		private void LaunchProjectile()
		{
			GameObject projectileObj = GetProjectile();
			if (projectileObj != null)
			{
				// If the pooled object has no Projectile component, nothing is launched.
				Projectile.Projectile projectile = projectileObj.GetComponent<Projectile.Projectile>();

				if (projectile != null)
				{
					projectile.Launch(launchPos.position, Vector2.right,
					   playerComponents.PlayerMovement.currentSpeed * speedMultiplier, timeLife);
				}
			}
		}

		private GameObject GetProjectile()
		{
			for (int i = 0; i < projectilePool.Count; i++)
			{
				// An object counts as free only when it is inactive in the hierarchy, and the
				// first free one is reused.
				if (!projectilePool[i].activeInHierarchy)
					return projectilePool[i];
			}

			GameObject newObj=Instantiate(projectilePrefab);
			projectilePool.Add(newObj);

			return newObj;
		}

		protected override void PlayMainSound()
		{
			// Random.Range with int arguments excludes the upper bound, so any index from 0 to
			// Length - 1 can be picked.
			SoundManager.PlaySound(sfxNormalShot[Random.Range(0, sfxNormalShot.Length)]);
		}
	}
}
