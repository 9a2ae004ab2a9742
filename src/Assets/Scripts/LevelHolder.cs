/*
 * Data for one level: lives, name, intro text, shape limit and a flat tilemap stored row by row
 * with chunck as its width. Example: chunck 4 and 12 entries give height 3, and cell (1, 2) is
 * entry 1 + 4*2 = 9. LevelLoader reads a value n > 0 as tiles[n-1] and 0 as empty.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelHolder : ScriptableObject
{
    public int life = 0;
    [HideInInspector] public int chunck = 0;
    public List<GameObject> tiles;
    public string levelName = "Level#";
    public string text = "--*--*--*--";
    public int shapeLimit = 5;

    [HideInInspector] public int[] tilemap = new int[0];

    public int width {
        get {return chunck;}
    }

    public int height
    {
        get { return chunck > 0 ? tilemap.GetLength(0) / chunck : 0; }
    }

    public int GetTilemap(int i, int j)
    {
        return tilemap[i + chunck * j];
    }

    public void SetTilemap(int i, int j, int value)
    {
        tilemap[i + chunck * j] = value;
    }
    
}
