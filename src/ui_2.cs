using UnityEngine;
using UnityEngine.UI;

public class UI_2 : MonoBehaviour
{
    public GameObject bgm;
    AudioListener al;
    public Sprite sp;
    public Sprite sp2;
    bool once;
    // Start is called before the first frame update
    void Start()
    {
        once = false;
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void OnClick()
    {
        // once true means music is muted; the bgm object and this button's sprite always flip
        // together.
        if (!once)
        {
            bgm.SetActive(false);
            this.GetComponent<Image>().sprite = sp2;
            once = true;
        }
        else
        {
            bgm.SetActive(true);
            this.GetComponent<Image>().sprite = sp;
            once = false;
        }
    }
}
