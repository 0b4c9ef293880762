using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each hero's face on the gameplay health bar, by hero id.
/// </summary>
public class CharacterAvatar : ScriptableObject
{
    public List<Sprite> listGameplayAvatar;

    public Sprite GetGameplayAvatar(int heroID)
    {
        return listGameplayAvatar[heroID];
    }
}
