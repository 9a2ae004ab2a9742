/*
 * Keeps one game controller alive across scene loads, tracking the current level through
 * LevelLoader.levelId, the highest level unlocked and a count of shifts per shape. The sign of
 * levelId selects what a loaded scene shows: a positive value is a playable level, -1 is the main
 * menu and -4 is the end screen. Every scene change goes through LoadSceneEnumerator, which writes
 * the save file, waits, loads the scene asynchronously and then calls StartLevel to build the
 * level or open a menu. Progress is read from and written to Saves/save.bsv under
 * Application.dataPath as JSON.
 */
using UnityEngine.SceneManagement;
using System.IO;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameHandler : MonoBehaviour
{
    public static GameHandler instance = null;

    public bool isLevel
    {
        // True only for positive ids, so the menu (-1), end screen (-4) and an unset id of 0 all
        // count as non-level scenes.
        get { return levelLoader.levelId > 0; }
    }

    private LevelLoader levelLoader;
    private bool levelLoading;

    /// <summary>
    /// Set when a level is won and cleared by StartLevel; it blocks a second LevelSucess and,
    /// through the static accessor, stops ShapeShift input during the exit.
    /// </summary>
    private bool _exiting;

    public static bool exiting
    {
        get { return instance._exiting; }
    }

    public Menu stageMenu;
    public Menu endMenu;

    public int levelReached = 1;

    /// <summary>
    /// Index 0 is square, 1 rectangle, 2 triangle, 3 circle, matching the Data fields in LoadData
    /// and SaveData.
    /// </summary>
    private int[] shifts = new int[4];

    private void LaunchGame()
    {
        LoadData();
        // When the component starts with a positive levelId, play restarts at level 1 rather than
        // at that id.
        if (isLevel)
        {
            levelLoader.levelId = 1;
            levelLoader.LoadLevel();
        }
        SoundHandler.instance.PlayMusic(isLevel ? "Level": "Menu");
    }

    // Use this for initialization
    private void Awake ()
    {
        // A second copy, for example one in a reloaded scene, removes itself so the first instance
        // and its state stay in charge.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

        levelLoader = GetComponent<LevelLoader>();

        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(this);

	    LaunchGame();
	}
    
    private void StartLevel()
    {
        levelLoading = false;
        _exiting = false;
        SoundHandler.instance.PlayMusic(isLevel ? "Level" : "Menu");
        if (isLevel)
        {
            levelLoader.LoadLevel();
            
        }
        else
        {
            // After a menu scene loads, an id below -3 (only -4, set by LoadFinish) opens the end
            // menu and anything else opens the stage menu. Open places a copy beside the scene's
            // own menu, which is then destroyed so only the opened one remains.
            var menuCanvas = GameObject.Find("MenuCanvas");
            var menu = menuCanvas.GetComponentInChildren<Menu>();
            if (levelLoader.levelId < -3)
                menu.Open(endMenu);
            else
                menu.Open(stageMenu);

            Destroy(menu.gameObject);
        }
    }

    public void LevelSucess()
    {
        if (_exiting) return;

        _exiting = true;
        // Example: with levelReached 3, winning level 3 makes levelId 4, and levelReached becomes
        // 4 only if level 4 exists; it only ever rises by one.
        levelLoader.levelId++;
        if (levelLoader.levelId > levelReached && levelLoader.Check())
            levelReached++;
        if (levelLoader.Check())
            LoadScene(2);
        else
            LoadFinish();
    }

    public void LoadFinish()
    {
        // -4 makes StartLevel open the end menu once the Menu scene has loaded 3 seconds later.
        levelLoader.levelId = -4;
        StartCoroutine(LoadSceneEnumerator("Menu", 3));
    }

    public void LoadMenu(float wait = 0)
    {
        levelLoader.levelId = -1;
        StartCoroutine(LoadSceneEnumerator("Menu", wait));
    }

    public void LoadScene(float wait = 0)
    {
        LoadScene("Level", wait);
    }

    public void LoadScene(int id, float wait)
    {
        levelLoader.levelId = id;
        LoadScene("Level", wait);
    }

    public void LoadScene(string sceneName, float wait = 0)
    {
        StartCoroutine(LoadSceneEnumerator(sceneName, wait));
    }

    /// <summary>
    /// Maps scene names to build indices; any other name gives -1, which makes LoadSceneEnumerator
    /// do nothing.
    /// </summary>
    public static int SceneId(string sceneName)
    {
        if (sceneName == "Menu")
            return 0;
        if (sceneName == "Level")
            return 1;
        return -1;
    }

    IEnumerator LoadSceneEnumerator(string sceneName, float wait)
    {
        int sceneId = SceneId(sceneName);
        // While one load is in flight, further requests are dropped without notice; StartLevel
        // clears levelLoading when the load finishes.
        if (levelLoading || sceneId < 0)
            yield break;

        levelLoading = true;

        // Progress is saved before the wait, so it is on disk even if the scene never finishes
        // loading.
        SaveData();

        yield return new WaitForSeconds(wait);

        AsyncOperation loadSceneOperation = SceneManager.LoadSceneAsync(sceneId);

        while (!loadSceneOperation.isDone)
        {
            // Yielding the float progress value only makes Unity wait one frame before checking
            // again.
            yield return loadSceneOperation.progress;
        }
        
        StartLevel();
        yield break;
    }

    public static void Shifted(int i)
    {
        if (i < 0 || i > 3) return;
        instance.shifts[i]++;
    }

    public void LoadData()
    {
        Data data;
        try
        {
            // A missing file, an IO error or JSON that FromJson rejects all fall back to a new
            // Data, meaning level 1 and zero shift counts.
            if (File.Exists(Application.dataPath + "/Saves/save.bsv"))
            {

                try
                {
                    string json = File.ReadAllText(Application.dataPath + "/Saves/save.bsv");
                    data = JsonUtility.FromJson<Data>(json) ?? new Data();
                }
                catch (System.ArgumentException)
                {
                    data = new Data();
                }

            }
            else
            {
                data = new Data();
            }
        }
        catch
        {
            data = new Data();
        }

        levelReached = data.level;
        shifts[0] = data.squareShifts;
        shifts[1] = data.rectangleShifts;
        shifts[2] = data.triangleShifts;
        shifts[3] = data.circleShifts;
    }

    public void SaveData()
    {

        Data data = new Data
        {
            level = levelReached,
            squareShifts = shifts[0],
            rectangleShifts = shifts[1],
            triangleShifts = shifts[2],
            circleShifts = shifts[3]
        };
        try
        {
            if (!Directory.Exists(Application.dataPath + "/Saves"))
            {
                Directory.CreateDirectory(Application.dataPath + "/Saves");
            }
            // Any failure to create the folder or write the file is swallowed, so saving never
            // interrupts play.
            File.WriteAllText(Application.dataPath + "/Saves/save.bsv", JsonUtility.ToJson(data));
        }
        catch
        {
        }
    }
}
