/*
 * Flies a dragon object around the camera in three phases. An appear coroutine sweeps it in from
 * the left. Update then wanders it between random points near the camera. A disappear coroutine
 * flies it off to the upper right and deactivates it. Init must run first, because it caches the
 * transforms that every other method reads. Each coroutine disables the component while it runs,
 * so Update's steering does not fight the coroutine's MoveTowards. Starting one phase stops the
 * other's stored coroutine, so only one of them moves the dragon at a time.
 */
using UnityEngine;
using System.Collections;

namespace Gameplay
{
	public class DragonController : MonoBehaviour
	{
		private float currentSpeed;
		private Transform trans;
		private Vector3 target;

		[SerializeField]
		private float
			flySpeed = 3.0f;

		[SerializeField]
		private float
			currentRotateSpeed = 10f;
		
		[SerializeField]
		private float
			timeToReachTarget = .5f;
		
		[SerializeField]
		private float
			disapearY;

		private Transform camTrans;
		private IEnumerator appearCoroutine;
		private IEnumerator disappearCoroutine;
		
		public void Init ()
		{
			trans = transform;
			camTrans = ComponentCacher.CameraTrans;
			// Unparenting lets the dragon move in world space instead of following its parent.
			trans.parent = null;
			
			GetComponentInChildren<TrailRenderer> ().sortingLayerName = "Main";
			GetComponentInChildren<TrailRenderer> ().sortingOrder = 2;
		}

		public void ActivateDragon ()
		{				
			if (disappearCoroutine != null) {
				StopCoroutine (disappearCoroutine);	
			}
			
			gameObject.SetActive (true);
			appearCoroutine = DoDragonAppearCoroutine ();
			StartCoroutine (appearCoroutine);
		}	
		
		private IEnumerator DoDragonAppearCoroutine ()
		{
			enabled = false;
			// The dragon's speed scales with the player's current speed. For example, a speed of
			// 10 gives a flySpeed of 4.5.
			flySpeed = ComponentCacher.Instance.PlayerMovement.currentSpeed * 0.45f;
			// The x positions are relative to the camera, but y is an absolute world value derived
			// from disapearY.
			trans.position = new Vector3 (camTrans.position.x - 7, disapearY / 1.3f, 0);
			target = new Vector3 (camTrans.position.x + 10, - disapearY / 4f, 0);
			currentSpeed = 30f;
			
			while (RangeToTarget() > 0.5f) {
				MoveToTarget ();
				yield return null;
			}
			
			// Picks the first wander target and resets the 0.5 s timer before Update takes over.
			FindTarget ();
			enabled = true;
			appearCoroutine = null;
		}
		
		public void DeactivateDragon ()
		{
			// Coroutines cannot be started on an inactive GameObject. An already hidden dragon is
			// therefore left alone.
			if (!gameObject.activeSelf) {
				return;
			}
			
			if (appearCoroutine != null) {
				StopCoroutine (appearCoroutine);
			}
				
			disappearCoroutine = DoDragonDisapearCoroutine ();
			StartCoroutine (disappearCoroutine);
		}
		
		private IEnumerator DoDragonDisapearCoroutine ()
		{
			enabled = false;
			target = new Vector3 (camTrans.position.x, - disapearY / 4f, 0);
			// Speed is proportional to distance, so this leg takes about 1/flySpeed seconds
			// whatever its length. At a flySpeed of 4.5 that is roughly 0.22 s.
			currentSpeed = flySpeed * RangeToTarget ();
			
			while (RangeToTarget() > 0.3f) {
				MoveToTarget ();
				yield return null;
			}
			
			target = new Vector3 (camTrans.position.x + 20, disapearY, 0);
			currentSpeed = 25;
			
			while (RangeToTarget() > 0.3f) {
				MoveToTarget ();
				yield return null;
			}
			
			// The second leg ends at y = disapearY. The one-second wait happens before the object
			// is hidden.
			yield return new WaitForSeconds (1f);
			enabled = true;
			gameObject.SetActive (false);
			disappearCoroutine = null;
		}
		
		/// <summary>
		/// Turns toward the target and moves along its own right axis. It picks a new target when
		/// it gets within 0.5 units or when the 0.5 s timer runs out, so it never chases one point
		/// for long.
		/// </summary>
		void Update ()
		{
			LookAtPos ();
			trans.Translate (Vector3.right * currentSpeed * Time.deltaTime);
			
			if (RangeToTarget () < 0.5f) {
				FindTarget ();
			} else {
				timeToReachTarget -= Time.deltaTime;
				if (timeToReachTarget < 0) {
					FindTarget ();
				}
			}
		}
		
		private void MoveToTarget ()
		{
			trans.position = Vector3.MoveTowards (trans.position, target, currentSpeed * Time.deltaTime);
		}
		
		private float RangeToTarget ()
		{
			// Depth is ignored, so this is the distance in the x-y plane only.
			Vector3 vectorDifTarget = new Vector3 (target.x - trans.position.x, target.y - trans.position.y, 0);
			return vectorDifTarget.magnitude;
		}
		
		private void FindTarget ()
		{
			// The target lies between 2 units left and 12 units right of the camera, and between 3
			// below and 4 above it. Speed is set so the dragon would cover the distance in about
			// 1/flySpeed seconds.
			target = new Vector3 (camTrans.position.x + Random.Range (-2f, 12f), camTrans.position.y + Random.Range (-3f, 4f), 0);
			currentSpeed = flySpeed * RangeToTarget ();
			timeToReachTarget = .5f;
		}
		
		private void LookAtPos ()
		{
			Vector3 posDif = new Vector3 (target.x - trans.position.x, target.y - trans.position.y, 0);
			float angle = Mathf.Atan2 (posDif.y, posDif.x) * Mathf.Rad2Deg;
			
			Quaternion  targetRotate = Quaternion.AngleAxis (angle, Vector3.forward);
			// Interpolating by deltaTime × 10 closes about a sixth of the remaining angle per
			// frame at 60 fps, which smooths the turn.
			trans.rotation = Quaternion.Slerp (trans.rotation, targetRotate, Time.deltaTime * currentRotateSpeed);
		}
	}
}
