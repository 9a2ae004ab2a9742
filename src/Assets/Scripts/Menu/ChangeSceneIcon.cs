/*
 * Pause-menu entry that turns off pausing, then opens the main menu or reloads the current level.
 */
using UnityEngine;

public class ChangeSceneIcon : Icon
{
    public bool toMenu;

    public override  void Activate()
    {
        GetComponentInParent<LevelGUI>().PreventPause();
        if(toMenu)
        {
            GameHandler.instance.LoadMenu();
        }
        else
        {
            GameHandler.instance.LoadScene();
        }
    }
}
