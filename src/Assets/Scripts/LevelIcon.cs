/*
 * Level-select entry that starts the level number LevelMenu assigned to it.
 */
using UnityEngine;

public class LevelIcon : Icon
{
	[HideInInspector]
    public int level = 0;

	public override void Activate()
	{
		LevelMenu.StartLevel(level);
	}
}
