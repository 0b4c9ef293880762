/*
 * Pauses gameplay by storing and then zeroing Time.timeScale, and Resume restores the stored
 * value. Home resets the scale to 1 when leaving for the Main scene. isShowing follows the
 * object's enabled state, and the shared canvas event shows or hides this canvas the same way as
 * the others.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Gameplay;

namespace Gameplay
{
    public class CanvasPause : GameplayCanvas
    {
        private float currentTimeScale;

        public Text textCurrentDistance;

        public override void CacheComponent(CanvasController cc)
        {
            base.CacheComponent(cc);
            // The distance text is found by child path. Find returns null if the path no longer
            // matches the hierarchy, and GetComponent then throws.
            this.textCurrentDistance = base.transform.Find("Panel/Current Distance").GetComponent<Text>();
            CanvasController.invokeGameplayCanvasEvent += new CanvasController.InvokeMenuCanvas(this.InvokeCanvasCallback);
        }
        private void OnEnable()
        {
            this.isShowing = true;
        }
        private void OnDisable()
        {
            this.isShowing = false;
        }

        public void Home()
        {
            SceneManager.LoadScene("Main");
            // LoadScene completes later in the frame, so resetting timeScale right after it still
            // takes effect before the new scene runs.
            Time.timeScale = 1f;
        }

        public void Pause()
        {
            // currentTimeScale starts at 0, so Resume must follow a Pause to restore a running
            // scale.
            this.currentTimeScale = Time.timeScale;
            Time.timeScale = 0f;
            base.gameObject.SetActive(true);
            this.textCurrentDistance.text = ComponentCacher.Instance.PlayerScoreManager.DistanceRun + " m";
            CcClass.post_show_inter(0, 0L);
        }

        public override void HideCanvas()
        {
            if (this.isShowing)
            {
                this.anim.Play(HashAnim.hashHideCanvas);
                this.isShowing = false;
            }
        }

        public void Resume()
        {
            Time.timeScale = this.currentTimeScale;
            base.gameObject.SetActive(false);
        }

        protected override void InvokeCanvasCallback(EGameplayCanvas canvas)
        {
            if (canvas != EGameplayCanvas.PAUSE)
            {
                if (this.isShowing)
                {
                    this.HideCanvas();
                }
            }
            else if (!this.isShowing)
            {
                this.isShowing = true;
                base.Invoke(HashAnim.showCanvas, this.delayShow);
            }
        }
    }
}
