/*
 * Builds a width-by-height grid of level buttons, 72 units apart and centered on this object,
 * numbered from 1 with random sprites. Only the first levelReached buttons go into the Menu's icon
 * list; the rest are greyed and cannot be reached. The Menu gets those icons and a jump of -width
 * so vertical input moves by one row.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelMenu : MonoBehaviour
{

    public int height;
    public int width;
    public Sprite[] sprites;

    public GameObject levelBlockPrefab;

    // Use this for initialization
    void Start()
    {
        // The array holds only unlocked levels, so Menu navigation stops at the highest level
        // reached.
        Icon[] icons = new Icon[GameHandler.instance.levelReached];
        int num = 0;


        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                GameObject go = Instantiate(levelBlockPrefab);
                LevelIcon icon = go.GetComponent<LevelIcon>();
                go.transform.parent = transform;
                // Example with width 4: column 0 sits at x = (0 - 2 + 0.5)*72 = -108 and column 3
                // at 108; rows go downward from the top.
                go.transform.localPosition = new Vector3((j-width/2f+0.5f)*72, (height/2f - i - 1) *72, 0);
                go.transform.localScale = new Vector3(1, 1, 1);

                if(num < GameHandler.instance.levelReached)
                {
                    icons[num] = icon;
                }else
                {
                    go.GetComponent<CanvasRenderer>().SetColor(new Color(0.5f, 0.5f, 0.5f));
                }

                num++;

                // num is incremented first, so buttons carry 1-based level ids that match
                // LevelLoader.
                icon.level = num;

                go.GetComponentInChildren<Text>().text = num.ToString();

                go.GetComponent<Image>().sprite = sprites[Random.Range(0, sprites.Length)];

            }
        }
        Menu m = GetComponent<Menu>();
        // Rows grow downward, so a negative jump makes "up" move back one row.
        m.jump = -width;
        m.icons = icons;
        icons[m.curIcon].Show();
    }

    public static void StartLevel(int i)
    {
        GameHandler.instance.LoadScene(i, 0);
    }
}
