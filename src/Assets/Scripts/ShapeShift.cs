/*
 * Replaces the current shape with another prefab when a shape-shift button is pressed, keeping its
 * color, counting the shift and playing a sound. The level's shape limit gates the buttons: square
 * needs at least 0, rectangle 1, triangle 2, circle 3. Input is ignored while the level is exiting
 * or the game is paused. Each shift reports a death to the Spawner, so a new player spawns and a
 * life is used.
 */
using UnityEngine;

public class ShapeShift : MonoBehaviour
{
	public GameObject square;
    public GameObject rectangle;
	public GameObject triangle;
	public GameObject circle;
	
	// Update is called once per frame
	void Update ()
	{
	    if (GameHandler.exiting  || Time.timeScale < float.Epsilon)
	        return;
	    var loader = GameHandler.instance.GetComponent<LevelLoader>();
		if (Input.GetButtonDown("ShapeShift_Square") && loader.GetShapeLimit() >= 0)
		{
			ShapeShiftTo(square);
		    GameHandler.Shifted(0);
		}else if (Input.GetButtonDown("ShapeShift_Rectangle") && loader.GetShapeLimit() >= 1)
		{
		    var newRec = ShapeShiftTo(rectangle);
		    GameHandler.Shifted(1);
            // The rectangle stretches to the nearest obstacle on each side within 3.84 units; hits
            // at zero distance, such as colliders the ray starts inside, are ignored.
            float minLeftWall = 3.84f;
		    float minRightWall = 3.84f;

		    var hitsLeft = Physics2D.RaycastAll(transform.position, new Vector2(-1, 0), 3.84f);
		    foreach (var hit in hitsLeft)
		    {
		        if (hit.distance < minLeftWall && hit.distance > float.Epsilon)
		            minLeftWall = hit.distance;
		    }

		    var hitsRight = Physics2D.RaycastAll(transform.position, new Vector2(1, 0), 3.84f);
		    foreach (var hit in hitsRight)
		    {
		        if (hit.distance < minRightWall && hit.distance > float.Epsilon)
		            minRightWall = hit.distance;
		    }

            // Example: a wall 1.0 to the left and nothing to the right gives an x scale of
            // 4.84/1.28 ≈ 3.78, and the shape moves right by (3.84 - 1.0)/2 = 1.42.
            newRec.transform.localScale = new Vector3((minLeftWall + minRightWall)/1.28f, 4, 1);
		    newRec.transform.Translate(new Vector3((minRightWall - minLeftWall)/2, 0, 0));
		}else if (Input.GetButtonDown("ShapeShift_Triangle") && loader.GetShapeLimit() >= 2)
		{
			ShapeShiftTo(triangle);
		    GameHandler.Shifted(2);
		}else if (Input.GetButtonDown("ShapeShift_Circle") && loader.GetShapeLimit() >= 3)
		{
			ShapeShiftTo(circle);
		    GameHandler.Shifted(3);
		}
		else
		    return;

		SoundHandler.instance.PlayEffect("ShapeShift");

		// The old shape is removed only after a shift happened; no button press returns early
		// above.
		Destroy(gameObject);
	}

    GameObject ShapeShiftTo(GameObject shape)
	{
		FindObjectOfType<Spawner>().PlayerDied();
		var newShape = Instantiate(shape, transform.position, Quaternion.identity);
        newShape.GetComponent<SpriteRenderer>().color = gameObject.GetComponent<SpriteRenderer>().color;
        return newShape;
	}
}
