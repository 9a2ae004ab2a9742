/*
 * Holds the ordered level list and the current 1-based levelId. LoadLevel places the tile prefabs
 * of the current level on a grid of 1.28-unit cells and fills the HUD, and Update then keeps the
 * camera framed on that grid each frame. Ids outside the list mean no level is loaded.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour
{
	public LevelsHolder levels;
	public int levelId = 0;

	[HideInInspector] public Camera camera;

	private Vector2 screenBoarder; 

	public void Awake()
	{
		camera = GetComponent<Camera>();
	}

	// Update is called once per frame
	void Update ()
	{
		if (Check())
		{
			// screenBoarder is the grid size in tiles, and 0.64 is half a tile, so the size covers
			// half the grid height or half its width over the aspect. Example: a 10x6 grid at
			// aspect 16/9 gives 0.64*max(6, 5.625) = 3.84, with the camera at (6.4, 3.84).
			camera.orthographicSize = 0.64f*Mathf.Max(screenBoarder.y, (screenBoarder.x)/camera.aspect);
			gameObject.transform.position = new Vector3(screenBoarder.x*0.64f, screenBoarder.y*0.64f, -10);
		}

	}

	public bool Check()
	{
		// True only for ids 1 through the number of levels.
		return !((levelId <= 0) || levelId > levels.levelHolders.Length);
	}

	public int GetMaxLife()
	{
		return levels.levelHolders[levelId - 1].life;
	}

	public int GetShapeLimit()
	{
		return levels.levelHolders[levelId - 1].shapeLimit;
	}

	public void LoadLevel()
	{
	    if (!Check())
	    {
		    // An id past the last level leads to the end screen, while zero or negative menu ids
		    // just return.
		    if (levelId >= 1)
		    {
				GameHandler.instance.LoadFinish();
		    }
		    return;
	    }

        LevelHolder holder = levels.levelHolders[levelId - 1];

        for (int i = 0; i < holder.width; i++ )
        {
            for (int j = 0; j < holder.height; j++)
            {

                int prefabTiles = holder.GetTilemap(i, j);
                if (prefabTiles > 0)
                {
                    // Row j = 0 is the top row: y = (height - j)*1.28 - 0.64 puts cell centers
                    // half a tile inside the grid.
                    Instantiate(holder.tiles[prefabTiles - 1], new Vector3(i*1.28f + 0.64f, (holder.height - j) * 1.28f - 0.64f, 0), Quaternion.identity);
                }

            }
        }

	    var ui = FindObjectOfType<LevelGUI>();
	    ui.setName(holder.levelName);
	    ui.setText(holder.text);

        ui.setLife(holder.life);

	    screenBoarder = new Vector2(holder.width, holder.height);
	}
}
