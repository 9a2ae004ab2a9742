/*
 * Freezes game time and asks the application to quit.
 */
using UnityEngine;

public class QuitIcon : Icon {


    public override void Activate()
    {
        Time.timeScale = 0;
        Application.Quit();
    }
}
