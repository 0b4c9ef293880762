using UnityEngine;

/// <summary>
/// Plays a scene object's own sounds by SFXSoundId while sound is on.
/// </summary>
public class SFXSoundPlayer : MonoBehaviour
{
    [SerializeField] private AudioSource[] sounds;

    public void MakeSFXPlayerSound(int id)
    {
        SoundManager.PlayFrom(sounds, id);
    }
}

public enum SFXSoundId
{
    START_GAME
}
