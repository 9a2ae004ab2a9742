/*
 * Drives one player shape. It grows in at spawn, runs and jumps while a probe below it touches
 * Solid or DefenselessShape ground, and has reduced air control that depends on side contacts.
 * Touching an Exit trigger makes it kinematic, reports the win to GameHandler and glides it into
 * the exit while shrinking. Falling below y = -40 reports a death to the Spawner and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
	public Rigidbody2D rigidBody;
    public Collider2D collider2;

	public float jumpPower;
	public float movePower;
    public float stickyness;

    private GameObject exit;

	// Use this for initialization
	void Start ()
	{
	    StartCoroutine(GrowAtStart());
	}

	IEnumerator GrowAtStart()
	{
		float scale = 0;

		while (scale < 3.5)
		{
			// At 8 units per second the scale reaches 3.5 in about 0.44 s, then is snapped to
			// exactly 3.5.
			scale += 8*Time.deltaTime;
			transform.localScale = new Vector3(scale, scale, 1);
			yield return 0;
		}

		transform.localScale = new Vector3(3.5f, 3.5f, 1);

		yield break;
	}

	bool IsGrounded()
	{
	    // Ground probe: a 0.3-radius circle centered 0.4 below the player's position.
	    Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position + new Vector3(0, -0.4f), 0.3f);
	    foreach (var hit in hits)
	    {
	        if (hit.CompareTag("Solid") || hit.CompareTag("DefenselessShape"))
	            return true;
	    }

	    return false;
	}

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("Exit"))
        {
            exit = collider.gameObject;
            GetComponent<Rigidbody2D>().isKinematic = true;
            GameHandler.instance.LevelSucess();
        }
    }

	int Airborness()
	{
	    Collider2D[] hitsLeft = Physics2D.OverlapCircleAll(transform.position + new Vector3(-0.4f, 0), 0.3f);
	    Collider2D[] hitsRight = Physics2D.OverlapCircleAll(transform.position + new Vector3(0.4f, 0), 0.3f);
	    // A single collider in a side probe is not counted; at least two are needed. The result is
	    // 1 for left only, -1 for right only, 2 for both and 0 for none.
	    bool left = hitsLeft.Length > 1;
	    bool right = hitsRight.Length > 1;
	    return left ? (right ? 2 : 1) : (right ? -1 : 0);
	}

	// Update is called once per frame
	void Update ()
	{
        if (exit == null)
	    {
	        // With time frozen by pause, no input is applied.
	        if( Time.timeScale > float.Epsilon )
	            MovePlayer();
	    }
	    else
        {
            GoToExit();
        }

	    checkIfAlive();
	}

    private void GoToExit()
    {
        // Each frame covers 2*dt of the remaining distance and loses dt of its scale, so it eases
        // into the exit.
        transform.position = (exit.transform.position - transform.position)*2*Time.deltaTime + transform.position;
        transform.localScale = transform.localScale*(1 - 1*Time.deltaTime);
    }

	float Jump()
	{
		SoundHandler.instance.PlayEffect("Jump");
		return jumpPower;
	}

	void MovePlayer()
	{
		var velocity = rigidBody.velocity;
		if (IsGrounded())
		{
			// stickyness is the share of horizontal speed lost each frame; for example 0.2 keeps
			// 80% before the input force is added.
			rigidBody.velocity =
				new Vector2((1 - stickyness)*velocity.x + Input.GetAxis("Horizontal")*movePower,
					(Input.GetButtonDown("Jump") ? Jump() : velocity.y));
		}
		else
		{
			int wallness = Airborness();
			// Example: a wall on the left (1) while pushing left (negative input) gives a negative
			// product, so velocity is left unchanged; with walls on both sides (2) air input is
			// ignored.
			if (wallness*Input.GetAxis("Horizontal") >= 0 && wallness != 2)
			{
				rigidBody.velocity = new Vector2((1 - stickyness) * velocity.x + Input.GetAxis("Horizontal") * movePower / 1.5f,
				   velocity.y);
			}
		}
	}

	void checkIfAlive()
	{
	    if (transform.position.y < -40)
	    {
            FindObjectOfType<Spawner>().PlayerDied();
            Destroy(gameObject);
        }
	}
}
