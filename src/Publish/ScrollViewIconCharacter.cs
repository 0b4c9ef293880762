/*
 * Horizontal character picker. It tweens the content's anchored x to a target from scrollRectX for
 * a chosen icon, and when the tween ends it asks canvasHero to switch the preview if that
 * character is not already shown. Releasing the pointer snaps to the icon nearest xPos. Through
 * the canvas event, it jumps to the selected hero and turns icon scaling on only while the
 * CHARACTER canvas is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace Publish {
    public class ScrollViewIconCharacter : MonoBehaviour {

        public float xPos;
        public CanvasHero canvasHero;
        public RectTransform contentRectTrans;
        public List<Transform> listIconTransform;
        public List<int> scrollRectX;
        public List<IconCharacterButton> listIconCharacterButton;
        Tweener moveScrollTweener;

        void Start() {
            CanvasController.invokeMenuCanvasEvent += InvokeCanvasCallback;

            ShowHeroPositionOnScrollView();
        }

        public void SelectSpecificCharacter(int characterID) {
            // The old tween is stopped first, so two tweens do not fight over the content
            // position.
            moveScrollTweener.Kill();
            moveScrollTweener = DOTween.To(() =>  contentRectTrans.anchoredPosition3D.x,
              (float x) => { contentRectTrans.anchoredPosition3D = new Vector3(x, 0.0f, 0.0f); },
              scrollRectX[listIconTransform[characterID].GetSiblingIndex()],
              0.25f)
              .OnComplete(() => {
                  if (characterID != canvasHero.currentShowedID) {
                      StartCoroutine(canvasHero.SwitchCharacterPreview(characterID));
                  }
              });
        }

        public void PointerUp() {
            moveScrollTweener.Kill();
            // Only icons within 10 units of xPos count. If none is that close, moveIndex stays 0
            // and the view snaps to the first icon.
            float minX = 10.0f;
            int moveIndex = 0;
            for (int i = 0; i < listIconTransform.Count; i++) {
                var childPosition = listIconTransform[i].position;

                if (Mathf.Abs(childPosition.x - xPos) < minX) {
                    minX = Mathf.Abs(listIconTransform[i].position.x - xPos);
                    moveIndex = i;
                }
            }
            moveScrollTweener = DOTween.To(() => contentRectTrans.anchoredPosition3D.x,
                (float x) => { contentRectTrans.anchoredPosition3D = new Vector3(x, 0.0f, 0.0f); },
                scrollRectX[listIconTransform[moveIndex].GetSiblingIndex()],
                0.25f)
                .OnComplete(() => {
                    // The list index is used directly as the character ID.
                    if (moveIndex != canvasHero.currentShowedID) {
                        StartCoroutine(canvasHero.SwitchCharacterPreview(moveIndex));
                    }
                });
        }

        public void PointerDown() {
            moveScrollTweener.Kill();
        }

        void InvokeCanvasCallback(EMenuCanvas canvas) {
            // Icon scaling runs only while the character canvas is shown.
            if (canvas == EMenuCanvas.CHARACTER) {
                ShowHeroPositionOnScrollView();
                for (int i = 0; i < listIconCharacterButton.Count; i++) {
                    listIconCharacterButton[i].enabled = true;
                }
            } else {
                for (int i = 0; i < listIconCharacterButton.Count; i++) {
                    listIconCharacterButton[i].enabled = false;
                }
            }
        }

        void OnDestroy() {
            // The event is static, so this object must unsubscribe or it would still receive calls
            // after being destroyed.
            CanvasController.invokeMenuCanvasEvent -= InvokeCanvasCallback;
        }

        void ShowHeroPositionOnScrollView() {
            int characterID = ScriptableObjectData.GameplayConstructor.HeroID;
            // Jumps to the stored hero without a tween.
            contentRectTrans.anchoredPosition3D = new Vector3(scrollRectX[listIconTransform[characterID].GetSiblingIndex()], 0.0f, 0.0f);
        }
    }
}
