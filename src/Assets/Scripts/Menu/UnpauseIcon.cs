/*
 * Pause-menu entry that toggles the parent LevelGUI back out of pause.
 */
using UnityEngine;

public class UnpauseIcon : Icon
{
    public override  void Activate()
    {
        GetComponentInParent<LevelGUI>().ChangePauseState();
    }
}
