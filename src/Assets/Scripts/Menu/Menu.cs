/*
 * Keyboard or controller navigation over a list of icons: Horizontal steps by 1, Vertical by jump,
 * Validate activates the selected icon and removes this menu, Back reopens previous. Open places a
 * fresh copy of a menu prefab under the same parent at this menu's position, which is how menus
 * replace one another.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{

    public Icon[] icons;

    public int curIcon = 0;

    public int jump;

    public Menu previous;

    // Use this for initialization
    void Start()
    {
        if (icons.Length > 0 && icons[curIcon] != null)
            icons[curIcon].Show();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Horizontal") && Input.GetAxisRaw("Horizontal") > 0)
        {
            Move(1);
        }
        else if (Input.GetButtonDown("Horizontal") && Input.GetAxisRaw("Horizontal") < 0)
        {
            Move(-1);
        }

        if (Input.GetButtonDown("Vertical") && Input.GetAxisRaw("Vertical") > 0)
        {
            Move(jump);
        }
        else if (Input.GetButtonDown("Vertical") && Input.GetAxisRaw("Vertical") < 0)
        {
            Move(-jump);
        }

        if (Input.GetButtonDown("Validate"))
        {
            Validate();
        } 
        else if (Input.GetButtonDown("Back"))
        {
            Back();
        }
    }

    private void Move(int i)
    {
        int pred = curIcon;
        curIcon += i;
        if (curIcon >= icons.Length)
        {
            // Past the end: from the last icon the index wraps by modulo, otherwise it clamps to
            // the last. Example with 10 icons and a step of 4: from 7 it goes to 9, from 9 to 13 %
            // 10 = 3.
            curIcon = (pred == icons.Length - 1) ? curIcon % icons.Length: icons.Length-1;
        }
        else if(curIcon < 0)
        {
            // Below zero: a step of -1 wraps to the last icon, while a jump keeps the column
            // within the first row. Example with jump -4: from 2, Move(-4) gives -2, then (-2 + 4)
            // % 4 = 2, so the selection stays.
            curIcon = (i == -1) ? icons.Length-1 : (curIcon + Mathf.Abs(jump)) % Mathf.Abs(jump);
        }

        // Highlights change only when the index moved, so a clamped move leaves the current icon
        // shown.
        if(curIcon != pred)
        {
            icons[curIcon].Show();
            icons[pred].Hide();
        }
    }
    
    private void Validate()
    {

        icons[curIcon].Activate();
        // Activation runs first, so a MenuIcon has already opened its target before this menu is
        // removed.
        Destroy(gameObject);
    }

    private void Back()
    {
        if(previous != null)
        {
            Open(previous);
            Destroy(gameObject);
        }
    }

    public void OpenAndKill(Menu menu)
    {
        Open(menu);
        Destroy(gameObject);
    }

    public void Open(Menu menu)
    {
        var newMenu = Instantiate(menu, transform.position, Quaternion.identity);
        newMenu.transform.SetParent(transform.parent);
        newMenu.transform.localScale = Vector3.one;
    }

}
