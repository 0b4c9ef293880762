/*
 * Shows one leaderboard entry: name, rank, score and an avatar downloaded from its URL, with an
 * icon in place of the number for ranks 1 to 3. SetData only stores the entry, and nothing changes
 * on screen until Refresh, which hides the row when the entry is null.
 */
using System.Collections;
using System.Collections.Generic;
using LeaderBoardSystem.Models;
using UnityEngine;
using UnityEngine.UI;

namespace LeaderBoardSystem.Ui
{
    public class LBPlayerRankUi : MonoBehaviour
    {
        [SerializeField]
        private Image userIcon;
        [SerializeField]
        private Sprite defaultAvatar;
	
        [Space(10)] [SerializeField]
        private Text userNameText;
        [SerializeField]
        private Text userRankText;
        [SerializeField]
        private Text userScoreText;

        [Space(10)] 
        [SerializeField] private Image rankIconImage;
        [SerializeField] private List<Sprite> rankIconSprites;
        
        private Texture2D avatarTexture;

        private LBPlayerData playerRankData;

        private IEnumerator loadAvatarEnumerator;

        public void SetData(LBPlayerData data)
        {
            playerRankData = data;
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void Refresh()
        {
            if (playerRankData == null)
            {
                Debug.Log("Ko co data");
                SetActive(false);
                return;
            }

            userNameText.text =  playerRankData.Name;
            userRankText.text = playerRankData.Rank + string.Empty;
            userScoreText.text =  playerRankData.Score + string.Empty;

            // A download still running for earlier data is stopped, so it cannot overwrite the
            // avatar of the new entry.
            if (loadAvatarEnumerator != null)
            {
                StopCoroutine(loadAvatarEnumerator);
            }

            loadAvatarEnumerator = LoadAvatar();
            StartCoroutine(loadAvatarEnumerator);
            
            // Ranks 1 to 3 pick sprite rank - 1, so rank 2 uses index 1 and rankIconSprites needs
            // at least three sprites.
            if (playerRankData.Rank <= 3 && playerRankData.Rank > 0)
            {
                // Ẩn hạng
                userRankText.gameObject.SetActive(false);
                
                // Hiện ICON Hạng
                rankIconImage.sprite = rankIconSprites[playerRankData.Rank - 1];
                rankIconImage.gameObject.SetActive(true);
            }
            else if (playerRankData.Rank > 3)
            {
                // Hiện hạng
                userRankText.gameObject.SetActive(true);

                //Ẩn ICON Hạng
                rankIconImage.gameObject.SetActive(false);
            }
                // Tạm thời ko hiển thị ngoài top 50
            else if (playerRankData.Rank <=0)
            {
                // Rank 0 after a daily reset and rank -1 before the first login both land here,
                // showing neither number nor icon.
                userRankText.gameObject.SetActive(false);
                rankIconImage.gameObject.SetActive(false);
            }
        }

        private void OnDisable()
        {
            if (loadAvatarEnumerator != null)
            {
                StopCoroutine(loadAvatarEnumerator);
            }
        }
        
        private IEnumerator LoadAvatar()
        {
            // No entry or an empty URL shows the default avatar without starting a request.
            if (playerRankData == null 
                || string.IsNullOrEmpty(playerRankData.AvatarUrl))
            {
                this.userIcon.sprite = defaultAvatar;
                yield break;
            }
            var www = new WWW(this.playerRankData.AvatarUrl);

            // Polls once per frame until the request finishes, whether it succeeded or failed.
            while (!www.isDone)
            {
                yield return null;
            }
            if (www.isDone)
            {
                if (www.error == null)
                {
                    this.avatarTexture = www.texture;
                    // The sprite covers the whole texture with a centred pivot and 100 pixels per
                    // unit; any error falls back to the default avatar.
                    this.userIcon.sprite = Sprite.Create(this.avatarTexture,
                        new Rect(0, 0, this.avatarTexture.width, this.avatarTexture.height), new Vector2(0.5f, 0.5f),
                        100);
                }
                else
                {
                    this.userIcon.sprite = defaultAvatar;
                    Debug.Log("Error downloading image: " + www.error);
                }
            }
        }
    }
}
