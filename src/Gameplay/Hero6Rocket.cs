/*
 * Makes the hero's basic attacks fire rockets while the skill lasts. Triggering the skill plays
 * its sound once and sets the base attack's fire type to rocket. The base attack then raises
 * onRocketLaunch on each damage call, and OnRocketLaunch launches a pooled Hero6RocketProjectile
 * to the right at a speed tied to the player's movement. DeactiveSkill and the REBORN and
 * COMEINPORTAL game states all put the fire type back to normal.
 */
using Gameplay.Projectile;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Gameplay
{
	public class Hero6Rocket : CharacterSkill
	{
		[SerializeField]
		private Hero6BaseAttack baseAttack;

		[SerializeField]
		private GameObject projectilePrefab;

		[SerializeField]
		private Transform launchPos;

		[SerializeField]
		private float speedMultiplier = 2f;

		[SerializeField]
		private float timeLife = 0.5f;

		List<GameObject> projectilePool = new List<GameObject>();
		List<Transform> targets = new List<Transform>();		

		protected override void Awake()
		{
			base.Awake();

			// The handler is added in Awake and removed in OnDestroy, so the static event holds no
			// handler for a destroyed skill.
			GameStateManager.gameStateChanged += OnGameStateChanged;

			baseAttack.onRocketLaunch.AddListener(OnRocketLaunch);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			GameStateManager.gameStateChanged -= OnGameStateChanged;
		}

		private void OnGameStateChanged(GameState gamestate)
		{
			// These states kill the duration without DeactiveSkill, so the shots are put back here.
			if (gamestate == GameState.REBORN || gamestate == GameState.COMEINPORTAL)
				baseAttack.FireType = Hero6BaseAttack.normalFire;
		}

		protected override void OnTriggerSkill()
		{
			if (IsAvailable())
			{
				base.OnTriggerSkill();

				// The sound plays once when the skill starts, not once per rocket.
				PlayMainSound();

				baseAttack.FireType = Hero6BaseAttack.rocketFire;
			}
		}

		private void OnRocketLaunch()
		{
			GameObject projectileObj = GetProjectile();
			if (projectileObj != null)
			{
				// A pooled object without Hero6RocketProjectile is not launched, but it stays in
				// the pool.
				Hero6RocketProjectile projectile = projectileObj.GetComponent<Hero6RocketProjectile>();

				if (projectile != null)
				{
					// Speed is the player's current movement speed times the multiplier, so faster
					// running gives faster rockets.
					float speed = playerComponents.PlayerMovement.currentSpeed * speedMultiplier;
					projectile.Launch(launchPos.position, Vector2.right, speed, timeLife);
				}
			}
		}

		protected override void DeactiveSkill()
		{
			base.DeactiveSkill();

			baseAttack.FireType = Hero6BaseAttack.normalFire;
		}

		private GameObject GetProjectile()
		{
			// The first object that is inactive in the hierarchy is reused, and a new instance is
			// added only when all of them are busy.
			for (int i = 0; i < projectilePool.Count; i++)
			{
				if (!projectilePool[i].activeInHierarchy)
					return projectilePool[i];
			}

			GameObject newObj = Instantiate(projectilePrefab);
			projectilePool.Add(newObj);

			return newObj;
		}
	}
}
