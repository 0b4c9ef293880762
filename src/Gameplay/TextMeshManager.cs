using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
    /// <summary>
    /// Floating "+value" texts where points, gold or stamina were won. Each kind has its own set
    /// of texts; a text rises for a moment and hides, and when all are showing none is added.
    /// </summary>
    public class TextMeshManager : MonoBehaviour
    {
        public List<Text> listPointText = new List<Text>();
        public List<Text> listGoldText = new List<Text>();
        public List<Text> listStaminaText = new List<Text>();
        public float riseHeight = 1f;
        public float showDuration = 0.8f;

        public void ShowPointTextMesh(int value, Vector3 position)
        {
            ShowText(listPointText, value, position);
        }

        public void ShowGoldTextMesh(int value, Vector3 position)
        {
            ShowText(listGoldText, value, position);
        }

        public void ShowStaminaTextMesh(int value, Vector3 position)
        {
            ShowText(listStaminaText, value, position);
        }

        private void ShowText(List<Text> listText, int value, Vector3 position)
        {
            for (int i = 0; i < listText.Count; i++)
            {
                Text text = listText[i];
                if (text.gameObject.activeSelf) continue;
                text.text = "+" + value;
                text.transform.position = position;
                text.gameObject.SetActive(true);
                text.transform.DOMove(position + Vector3.up * riseHeight, showDuration)
                    .OnComplete(() => text.gameObject.SetActive(false));
                return;
            }
        }
    }
}
