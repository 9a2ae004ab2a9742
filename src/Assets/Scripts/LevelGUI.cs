/*
 * In-level HUD that shows the stage name, remaining lives and a message that fades out 10 seconds
 * after it is set. The Back button toggles pause, which freezes time and places a pause menu under
 * this object; PreventPause turns pausing off before a scene change.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGUI : MonoBehaviour
{
    public Text stageName;
    public Text text;
    public Text life;

    private float textFadeout;

    public GameObject pauseMenu;

    public bool paused;

    private bool canPause = true;

    // Update is called once per frame
    void Update()
    {

        // A non-negative value is the countdown; on crossing zero it is set to -1, so the fade
        // starts once and the countdown stays idle until setText sets it to 10 again.
        if (textFadeout >= 0)
        {
            textFadeout -= Time.deltaTime;
            if (textFadeout < 0)
            {
                textFadeout = -1;
                text.CrossFadeAlpha(0, 2, false);
            }
        }
        if (Input.GetButtonDown("Back"))
        {
            ChangePauseState();
        }
    }

    public void PreventPause()
    {
        // Nothing in this class sets canPause back to true, so pausing stays off for the rest of
        // this component's life.
        canPause = false;
        paused = false;
        Time.timeScale = 1;

    }

    public void ChangePauseState()
    {
        if (!canPause)
            return;
        if(paused)
        {
            paused = false;
            Time.timeScale = 1;
            // Unpausing removes the pause menu by finding the Menu among this object's children.
            Destroy(GetComponentInChildren<Menu>().gameObject);
            
        }else
        {
            paused = true;
            Time.timeScale = 0;
            var pauseMenu = Instantiate(this.pauseMenu);
            pauseMenu.transform.SetParent(transform);
            pauseMenu.transform.localPosition = Vector3.zero;
        }
    }

    public static LevelGUI getLevelGUI()
    {
        return FindObjectOfType<LevelGUI>();
    }

    public void setLife(int _i)
    {
        life.text = _i.ToString();
    }

    public void setText(string _text)
    {
        textFadeout = 10;
        // A duration of 0 restores full opacity at once, cancelling any earlier fade before the
        // new text appears.
        text.CrossFadeAlpha(2, 0, true);
        text.text = _text;
    }

    public void setName(string _name)
    {
        stageName.text = _name;
    }
}
