/*
 * A projectile whose box collider grows in height from minSize to maxSize over its lifetime and is
 * disabled when the lifetime ends. Each Launch kills any earlier tween and resets the box to
 * minSize, so a reused instance starts over.
 */
using DG.Tweening;
using UnityEngine;

namespace Gameplay.Projectile
{
	public class Hero6StormImpactor : Projectile
	{
		[SerializeField]
		private float minSize = 1f;

		[SerializeField]
		private float maxSize = 10f;

		[SerializeField]
		private BoxCollider2D boxImpactor;

		private Tweener tweener;

		public override void Launch(Vector3 startPos, Vector2 direction, float speed, float timeLife)
		{
			base.Launch(startPos, direction, speed, timeLife);

			TweenBox();
		}

		private void TweenBox()
		{
			if(tweener != null)
			{
				tweener.Kill();
			}

			boxImpactor.size = new Vector2(boxImpactor.size.x, minSize);
			boxImpactor.enabled = true;

			// The getter always returns minSize, so the tween starts there; only the Y size
			// changes, and X keeps its value.
			tweener = DOTween.To(() => minSize, y => boxImpactor.size = new Vector2(boxImpactor.size.x, y), maxSize, timeLife);
		}

		protected override void OnTimeLifeOver()
		{
			base.OnTimeLifeOver();

			boxImpactor.enabled = false;
		}
	}
}
