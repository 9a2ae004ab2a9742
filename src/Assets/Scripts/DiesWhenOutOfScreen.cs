using UnityEngine;
using UnityEngine.Events;

public class DiesWhenOutOfScreen : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
	    // Anything that falls below y = -50 is destroyed, checked every frame.
	    if (transform.position.y < -50)
	        Destroy(gameObject);
	}
}
