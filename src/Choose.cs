/*
 * Level-select button: its child Text gives the level number, and the success marker appears once
 * passNum marks that level 1. Clicking, unless Game.load is set, sets UI_1.open to 0 and loads
 * that level.
 */
using UnityEngine;
using UnityEngine.UI;

public class Choose : MonoBehaviour
{
    private string lvtext;
    private Text lv;
    public GameObject success;
    bool once;
    public AudioSource ice;
    // Start is called before the first frame update
    void Start()
    {
        lv = gameObject.GetComponentInChildren<Text>();
        // Stored once, then parsed on each use; int.Parse throws unless the text is an integer.
        lvtext = lv.text;
        once = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (once == false && Game.passNum[int.Parse(lvtext)] == 1)
        {
            success.SetActive(true);
            once = true;
        }
    }
    public void OnClick()
    {
        if (Game.load == false)
        {
            ice.Play();
            UI_1.open = 0;
            new Game().levelLoda(int.Parse(lvtext));
        }
    }
}
