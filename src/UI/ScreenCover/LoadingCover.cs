/*
 * Full-screen loading transition. It fades in, runs the caller's action while the screen is fully
 * covered, then fades out and deactivates itself. A positive texture id makes it load a hero
 * sprite from Resources for the duration of the transition and unload it afterwards.
 */
using System;
using System.Collections;
using DG.Tweening;
using static ScriptableObjectData;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ScreenCover
{
    public class LoadingCover : MonoBehaviour
    {
        [SerializeField]
        private Image loadingImage;

        [SerializeField]
        private CanvasGroup canvasGroup;

        private float fadeDuration = 0.4f;

        /// <summary>
        /// Setting the alpha to 0 before activating means a call made during an earlier fade
        /// restarts from a clear screen.
        /// </summary>
        public void ShowLoadingImage(Action action, int loadingTextureId = -1)
        {
            canvasGroup.alpha = 0;
            gameObject.SetActive(true);

            canvasGroup.DOFade(1, fadeDuration).OnComplete(() => StartCoroutine(DoLoadingFadeEffect(action, loadingTextureId)));
        }

        /// <summary>
        /// Any positive id only switches on sprite loading; the path uses the current hero id plus
        /// one, so hero 0 loads "Loading Hero 1". With a non-positive id, the image keeps whatever
        /// sprite it already had.
        /// </summary>
        private IEnumerator DoLoadingFadeEffect(Action action, int loadingTextureId = -1)
        {
            Sprite loadingTexture = null;

            if (loadingTextureId > 0)
            {
                loadingTexture = Resources.Load<Sprite>(string.Format("Loading Image/Loading Hero {0}", GameplayConstructor.HeroID + 1));

                    if (loadingTexture != null)
                    {
                        loadingImage.sprite = loadingTexture;
                    }
                    else
                    {
                        Debug.LogErrorFormat("Loading Hero {0} nulll", GameplayConstructor.HeroID + 1);
                    }
            }

            loadingImage.gameObject.SetActive(true);
            // The action runs synchronously while the cover is opaque, so a scene load or a heavy
            // swap happens out of sight; the 0.1 second wait then gives it a frame or more to
            // settle.
            action();

            yield return new WaitForSeconds(0.1f);

            loadingImage.gameObject.SetActive(false);

            canvasGroup.DOFade(0, fadeDuration).OnComplete(() =>
            {
                gameObject.SetActive(false);

                // Only positive ids loaded a hero image, so only they clear and unload it.
                if (loadingTextureId > 0)
                {
                    loadingImage.sprite = null;
                    Resources.UnloadAsset(loadingTexture);
                }
            });
        }
    }
}
