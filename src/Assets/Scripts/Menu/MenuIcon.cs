/*
 * Opens the target menu beside the parent Menu, which Validate then removes.
 */
using UnityEngine;

public class MenuIcon : Icon
{

    public Menu target;

    public override void Activate()
    {
        GetComponentInParent<Menu>().Open(target);
    }
}
