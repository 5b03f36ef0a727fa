/*
 * Reports the player's 2D trigger contacts to the MainScript two levels up: Enemy-tagged objects
 * cost a life, and Life-tagged ones restore one and are destroyed.
 */
using UnityEngine;

public class TriggerScript : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Enemy")
        {
            transform.parent.parent.GetComponent<MainScript>().loseLife();
        }
        if (collision.gameObject.tag == "Life")
        {
            transform.parent.parent.GetComponent<MainScript>().earnLife();
            Destroy(collision.gameObject);
        }
    }

}
