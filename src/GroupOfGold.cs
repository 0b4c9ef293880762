using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A coin pattern: coin positions relative to where the pattern is placed.
/// </summary>
public class GroupOfGold : ScriptableObject
{
    public List<Vector3> ListGoldPosition = new List<Vector3>();

    /// <summary>
    /// Marks the asset changed for the editor's save; there is nothing to do outside the editor.
    /// </summary>
    public void MarkDirty()
    {
    }
}
