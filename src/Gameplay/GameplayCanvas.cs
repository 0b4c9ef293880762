/*
 * Base for the gameplay canvases. CacheComponent must run first to set the Animator and the
 * controller, and isShowing guards the show and hide animations so each plays only when the state
 * really changes.
 */
using UnityEngine;

namespace Gameplay
{
	public class GameplayCanvas : MonoBehaviour {

		public EGameplayCanvas thisCanvas;
        public float delayShow = .3f;
        public bool isShowing;

		protected CanvasController canvasController;
		protected Animator anim;

		public virtual void CacheComponent(CanvasController cc)
		{
			this.anim = base.GetComponent<Animator> ();
			this.canvasController = cc;
		}

		protected virtual void InvokeCanvasCallback(EGameplayCanvas canvas)
		{
		}

		/// <summary>
		/// Takes an int so a UI event can pass the canvas, which is then cast to EGameplayCanvas.
		/// </summary>
		public void SwitchToCanvas(int canvas)
		{
			this.canvasController.InvokeSpecifyCanvas ((EGameplayCanvas)canvas);
		}

		public virtual void ShowCanvas()
		{
			base.gameObject.SetActive (true);
			if (!this.isShowing) {	
				this.anim.Play (HashAnim.hashShowCanvas);             
			}

            this.isShowing = true;
		}

		public virtual void HideCanvas()
		{
			if (this.isShowing) {				
				this.anim.Play (HashAnim.hashHideCanvas);              
			}
            this.isShowing = false;
		}
	}
}
