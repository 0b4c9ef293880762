using UnityEngine;

/// <summary>
/// Plays a scene object's own sounds by SFXSoundId while sound is on.
/// </summary>
public class SFXSoundPlayer : MonoBehaviour
{
    [SerializeField] private AudioSource[] sounds = new AudioSource[0];

    public void MakeSFXPlayerSound(int id)
    {
        if (id < sounds.Length)
        {
            SoundManager.PlaySound(sounds[id]);
        }
    }
}

public enum SFXSoundId
{
    START_GAME
}
