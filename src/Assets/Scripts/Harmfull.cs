/*
 * Destroys whatever hits this collider: a Player also reports a death to the Spawner, a
 * DefenselessShape is simply removed.
 */
using UnityEngine;

public class Harmfull : MonoBehaviour
{
    public void OnCollisionEnter2D(Collision2D collision)
	{
        GameObject other = collision.gameObject;
        if (other.CompareTag("Player"))
        {
            FindObjectOfType<Spawner>().PlayerDied();
            Destroy(other);
        }
        else if (other.CompareTag("DefenselessShape"))
        {
            Destroy(other);
        }
    }
}
