/*
 * Moves a panel and three buttons a step each frame toward positions picked by the static open
 * flag and Game.levelnum. OnClick toggles open, and Choose resets it to 0 when a level is picked.
 * Level 1 ignores open and uses its own layout and image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_1 : MonoBehaviour
{
    public GameObject ui1;
    public GameObject ui2;
    public GameObject ui3;
    public GameObject ui4;
    public GameObject one;
    public GameObject two;
    RectTransform rectTransform;
    RectTransform r2;
    RectTransform r3;
    RectTransform r4;
    /// <summary>
    /// Static, so shared by every instance: 1 means open, 0 means closed.
    /// </summary>
    public static int open;
    public AudioSource se;
    // Start is called before the first frame update
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        r2 = ui2.GetComponent<RectTransform>();
        r3 = ui3.GetComponent<RectTransform>();
        r4 = ui4.GetComponent<RectTransform>();
        open = 0;

    }

    // Update is called once per frame
    void Update()
    {
        if (Game.levelnum != 1)//不是第一关时的ui1的位置
        {
            // Open: the panel moves off to (1500, -900) at 150 units a frame and the three buttons
            // spread out at 10 a frame.
            if (open == 1)
            {
                // MoveTowards caps each step, so from the closed spot (80, -80) the panel's
                // 1640-unit trip to (1500, -900) takes 11 frames.
                rectTransform.anchoredPosition = Vector3.MoveTowards(rectTransform.anchoredPosition, new Vector3(1500, -900), 150);
                r2.anchoredPosition = Vector3.MoveTowards(r2.anchoredPosition, new Vector3(80, 0, 0), 10);
                r3.anchoredPosition = Vector3.MoveTowards(r3.anchoredPosition, new Vector3(-80, -80, 0), 10);
                r4.anchoredPosition = Vector3.MoveTowards(r4.anchoredPosition, new Vector3(80, -80, 0), 10);
            }
            else
            {
                // Closed: the panel returns to (80, -80) and the buttons head to other points at
                // 15 a frame, faster than they spread.
                rectTransform.anchoredPosition = Vector3.MoveTowards(rectTransform.anchoredPosition, new Vector3(80, -80), 150);
                r2.anchoredPosition = Vector3.MoveTowards(r2.anchoredPosition, new Vector3(-80, -80, 0), 15);
                r3.anchoredPosition = Vector3.MoveTowards(r3.anchoredPosition, new Vector3(80, 80, 0), 15);
                r4.anchoredPosition = Vector3.MoveTowards(r4.anchoredPosition, new Vector3(-80, 80, 0), 15);
            }
            // Image one is hidden on every level but 1, and image two shows only on level 100.
            one.GetComponent<Image>().CrossFadeAlpha(0, 0.2f, true);
            if (Game.levelnum == 100)
            {
                two.GetComponent<Image>().CrossFadeAlpha(1, 0.2f, true);
            }
            else
            {
                two.GetComponent<Image>().CrossFadeAlpha(0, 0.2f, true);
            }
        }
        else//第一关时ui1位置
        {
            one.GetComponent<Image>().CrossFadeAlpha(1, 0.2f, true);
            // The buttons take the same targets as the open layout, at 15 a frame, while the panel
            // goes to (-80, -160).
            rectTransform.anchoredPosition = Vector3.MoveTowards(rectTransform.anchoredPosition, new Vector3(-80, -160), 100);
            r2.anchoredPosition = Vector3.MoveTowards(r2.anchoredPosition, new Vector3(80, 0, 0), 15);
            r3.anchoredPosition = Vector3.MoveTowards(r3.anchoredPosition, new Vector3(-80, -80, 0), 15);
            r4.anchoredPosition = Vector3.MoveTowards(r4.anchoredPosition, new Vector3(80, -80, 0), 15);
            if (Game.levelnum == 100)
            {
                two.GetComponent<Image>().CrossFadeAlpha(1, 0.2f, true);
            }
            else
            {
                two.GetComponent<Image>().CrossFadeAlpha(0, 0.2f, true);
            }
        }
    }
    public void OnClick()
    {
        // The sound plays only when opening; a second click closes silently.
        if (open == 0)
        {
            se.Play();
            open = 1;
        }
        else
        {
            open = 0;
        }

    }
}
