/*
 * Turns the hero's basic attacks into a fan of bullets plus one growing impactor while the skill
 * is active. Triggering the skill sets the base attack's fire type to storm. The base attack then
 * raises its storm event on each damage call, and this class answers it with FireStorm.
 * DeactiveSkill puts the fire type back to normal. Bullets and impactors come from pools that
 * reuse inactive instances and instantiate a new one only when none is free.
 */
using DG.Tweening;
using Gameplay.Projectile;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay.Combat
{
	public class Hero6BulletStorm : CharacterSkill
	{
		[SerializeField]
		private Hero6BaseAttack baseAttack;

		[SerializeField]
		private GameObject bulletPrefab;

		[SerializeField]
		private int numberOfBullet = 8;

		[SerializeField]
		private float speedMultiplier = 2f;

		[SerializeField]
		private float timeLife = 0.5f;

		[Header("Rocket")]
		[SerializeField]
		private Transform launchPos;

		[SerializeField]
		private GameObject impactorPrefab;

		[SerializeField]
		private AudioSource[] sfxFire;
		private int currentSfxIndex = 0;

		List<Projectile.Projectile> bulletPool = new List<Projectile.Projectile>();
		List<Hero6StormImpactor> impactorPool = new List<Hero6StormImpactor>();

		protected override void Awake()
		{
			base.Awake();

			// Subscribing in Awake means FireStorm runs on every damage call the base attack makes
			// while its fire type is storm.
			baseAttack.onStormLaunch.AddListener(FireStorm);
		}

		protected override void OnTriggerSkill()
		{
			if (IsAvailable())
			{
				base.OnTriggerSkill();

				baseAttack.FireType = Hero6BaseAttack.stormFire;
			}
		}

		private void FireStorm()
		{
			// The fan starts at 20 degrees and steps down by 5 per bullet, so the default 8
			// bullets get 20, 15, 10, 5, 0, -5, -10 and -15.
			int angle = 20;
			int delta = 5;

			// Bullet speed is the player's current movement speed times the multiplier, so a
			// player at zero speed launches bullets at zero speed.
			float speed = playerComponents.PlayerMovement.currentSpeed * speedMultiplier;
			for (int i = 0; i < numberOfBullet; i++)
			{
				Projectile.Projectile projectile = GetProjectile();
				if (projectile != null)
				{
					Vector3 vec = new Vector3(0, 0, angle);
					projectile.SetAngle(vec);

					// Rotating Vector3.right by the same Z angle gives a travel direction that
					// matches the angle set on the projectile just above.
					Quaternion rot = Quaternion.Euler(vec);
					projectile.Launch(launchPos.position, rot * Vector3.right, speed, timeLife);
				}

				// The angle steps down even when no projectile was returned, so each slot keeps
				// its own fixed angle.
				angle -= delta;
			}

			Hero6StormImpactor impactor = GetImpactor();
			if (impactor != null)
			{
				impactor.Launch(launchPos.position, Vector2.right, speed, timeLife);
			}

			PlayMainSound();
		}

		private Projectile.Projectile GetProjectile()
		{
			// The pool only grows, by one instantiation, when every pooled bullet is active.
			foreach (Projectile.Projectile pooled in bulletPool)
			{
				if (!pooled.IsActive())
					return pooled;
			}

			GameObject newObj = Instantiate(bulletPrefab);
			Projectile.Projectile projectile = newObj.GetComponent<Projectile.Projectile>();
			bulletPool.Add(projectile);

			return projectile;
		}

		private Hero6StormImpactor GetImpactor()
		{
			foreach (Hero6StormImpactor pooled in impactorPool)
			{
				if (!pooled.IsActive())
					return pooled;
			}

			GameObject newObj = Instantiate(impactorPrefab);
			Hero6StormImpactor impactor = newObj.GetComponent<Hero6StormImpactor>();
			impactorPool.Add(impactor);

			return impactor;
		}

		protected override void DeactiveSkill()
		{
			base.DeactiveSkill();
			baseAttack.FireType = Hero6BaseAttack.normalFire;
		}

		protected override void PlayMainSound()
		{
			// Incrementing before playing cycles through the clips in order and wraps to 0 after
			// the last, so with two or more clips the first storm plays clip 1.
			currentSfxIndex = (currentSfxIndex + 1) % sfxFire.Length;
			SoundManager.PlaySound(sfxFire[currentSfxIndex]);
		}
	}
}
