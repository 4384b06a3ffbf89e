/*
 * Floating heal label: it appears at the player's screen position at double size, rises by a
 * quarter of the screen height each second, shrinks back to normal size and destroys itself after
 * one second.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddHpScript : MonoBehaviour
{
    public Text text;

    private RectTransform rectTransform;

    private int speed;
    // Start is called before the first frame update
    void Start()
    {
        Vector2 original = Camera.main.WorldToScreenPoint(GameInstance.instance.playerControllerScript.gameObject.transform.position);
        
        // Integer division, so on a 1080-pixel-high screen the label climbs 270 pixels per second;
        // the scale step below reaches 1 after 20 frames.
        speed = Screen.height / 4;
        rectTransform = GetComponent<RectTransform>();
        rectTransform.anchoredPosition = original;
        rectTransform.localScale = new Vector3(2,2,2);
        GameObject.Destroy(gameObject, 1.0f);
    }

    // Update is called once per frame
    void Update()
    {
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y + speed * Time.deltaTime);
        rectTransform.localScale = Vector3.MoveTowards(rectTransform.localScale, new Vector3(1, 1, 1), 0.05f);
    }
}
