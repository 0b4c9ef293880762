/*
 * Hero6 basic-shot projectile type that keeps the base Projectile behaviour.
 */
using UnityEngine;

namespace Gameplay.Projectile
{
	public class Hero6NormalProjectile : Projectile
	{
	}
}
