/*
 * Serializable save record for one pet: whether it is available and its level, starting
 * unavailable at level 1.
 */
using UnityEngine;

[System.Serializable]

public class PetData
{
    [SerializeField] private bool available;
    [SerializeField] private int level = 1;
    
    public PetData()
    {
        available = false;
        level = 1;
    }
    
    public bool Available { get => available; set => available = value; }
    public int Level { get => level; set => level = value; }
}
