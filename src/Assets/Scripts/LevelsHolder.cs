/*
 * Ordered level list; levelId n selects element n - 1.
 */
using UnityEngine;

[System.Serializable]
public class LevelsHolder : ScriptableObject
{
    public LevelHolder[] levelHolders;
}
