using UnityEngine;

public class PuddleScript : MonoBehaviour
{

    public float totalspeed;
    // Start is called before the first frame update
    void Start()
    {
        // SetParent keeps world scale by default, which alters localScale; this resets it.
        transform.GetComponent<RectTransform>().localScale = Vector3.one;
    }

    // Update is called once per frame
    void Update()
    {
        totalspeed = transform.parent.parent.GetComponent<MainScript>().totalSpeed;
        // Moves at the same rate as the background scroll, so obstacles stay fixed on it.
        GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x, GetComponent<RectTransform>().anchoredPosition.y - totalspeed * Time.deltaTime * 100);
        if (GetComponent<RectTransform>().anchoredPosition.y < -1152)
        {
            Destroy(gameObject);
        }
    }
}
