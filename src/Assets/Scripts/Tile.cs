/*
 * Adds a SpriteRenderer at start with a random sprite and a grey shade between 0.6 and 1, so tiles
 * vary.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{

    public Sprite[] sprites;

    // Use this for initialization
    void Start()
    {

        SpriteRenderer sprite_R = gameObject.AddComponent<SpriteRenderer>();

        var color = 1 - Random.value*0.4f;

        sprite_R.color = new Color(color, color, color);
        sprite_R.sprite = sprites[Random.Range(0, sprites.Length)];

    }
}
