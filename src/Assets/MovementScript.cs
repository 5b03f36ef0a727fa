/*
 * Slides the player between two lanes when Move is called. Move picks the target lane from the
 * side of centre the player is on, records the start position and resets the timer; Update then
 * lerps toward leftPos or rightPos each frame for HorizontalMoveTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovementScript : MonoBehaviour
{
    //Time for moving player
    [Range(0, 1.5f)] public float HorizontalMoveTime;
    //Horizontal position threshold for switching sides
    [Range(0, 100)] public float deadline;
    public Button oB;
    //Player
    private GameObject Player;
    // Moving Position
    private Vector2 movingPos;
    private Vector2 leftPos = new Vector2(-200, -800), rightPos = new Vector2(200, -800);
    //Off on moving
    private bool moveLeft, moveRight;
    //Times of moving
    private float currentTime, normalizedValue;

    // Start is called before the first frame update
    void Start()
    {
        foreach (Transform child in transform)
        {
            if (child.tag == "Player")
            {
                Player = child.gameObject;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(moveLeft)
            GoLeft();
        if (moveRight)
            GoRight();
    }

    void GoLeft()
    {
        if(currentTime <= HorizontalMoveTime)
        {
            currentTime += Time.deltaTime;
            // Vector2.Lerp clamps t to 1, so a last frame that pushes currentTime past
            // HorizontalMoveTime still lands exactly on the lane.
            normalizedValue = currentTime / HorizontalMoveTime;
            Player.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(movingPos, leftPos, normalizedValue);
        }
        else
            moveLeft = false;
    }
    void GoRight()
    {
        if (currentTime <= HorizontalMoveTime)
        {
            currentTime += Time.deltaTime;
            normalizedValue = currentTime / HorizontalMoveTime;
            Player.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(movingPos, rightPos, normalizedValue);
        }
        else
            moveRight = false;
        
    }

    public void Move()
    {
        float X = Player.GetComponent<RectTransform>().anchoredPosition.x;
        // Example with deadline 50: at x 200 the ant heads left, at x -200 it heads right, and at
        // x 0 the call does nothing.
        if (X > deadline)
        {
            moveLeft = true;
            moveRight = false;
            currentTime = 0f;
            movingPos = Player.GetComponent<RectTransform>().anchoredPosition;
        }
        else if (Player.GetComponent<RectTransform>().anchoredPosition.x < -deadline)
        {
            moveLeft = false;
            moveRight = true;
            currentTime = 0f;
            movingPos = Player.GetComponent<RectTransform>().anchoredPosition;
        }
    }
}
