/*
 * Tracks lives for a level. Start reads the level's life count and spawns the first player. Each
 * spawn waits 0.5 s, places a player at this position with a random light tint, uses a life and
 * updates the HUD. PlayerDied respawns while lives remain and otherwise reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Spawner : MonoBehaviour
{
	public GameObject player;

	private int curLife;
	public int maxLife;

	private LevelGUI levelGUI;

	// Use this for initialization
	void Start ()
	{
	    // Example: life 3 spawns at 2, 1 and 0 lives left, so the player gets 3 bodies before the
	    // next death reloads the scene.
	    maxLife = FindObjectOfType<LevelLoader>().GetMaxLife();
	    curLife = maxLife;
		SpawnPlayer();
	    // Assigned after SpawnPlayer, but the spawn coroutine only reads it after its 0.5 s wait.
	    levelGUI = FindObjectOfType<LevelGUI>();
	}

	void SpawnPlayer()
	{
        StartCoroutine(SpawnPlayerEnumerator());
	}

    IEnumerator SpawnPlayerEnumerator()
    {
        yield return new WaitForSeconds(0.5f);

        GameObject _player = Instantiate(player, transform.position, Quaternion.identity);
        _player.GetComponent<SpriteRenderer>().color = RandomColor();
        curLife--;
        levelGUI.setLife(curLife);
    }

    Color RandomColor()
	{
		// Each channel is 1 minus a component of a 0.3-long vector, so every channel stays between
		// 0.7 and 1.
		var vec = 0.3f*Random.onUnitSphere;
		return new Color(1-Mathf.Abs(vec.x), 1-Mathf.Abs(vec.y), 1-Mathf.Abs(vec.z));
	}

	// Update is called once per frame
	void Update ()
	{
	}

    void ReloadScene()
    {
        // levelId is left unchanged, so the same level is reloaded after 1 s.
        GameHandler.instance.LoadScene(SceneManager.GetActiveScene().name, 1);
    }

    public void PlayerDied()
    {
        if (curLife > 0)
        {
            SpawnPlayer();
        }
        else
        {
            ReloadScene();
        }
    }
}
