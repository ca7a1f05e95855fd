using UnityEngine;
using UnityEngine.UI;

public class UI_2 : MonoBehaviour
{
    public GameObject bgm;
    AudioListener al;
    public Sprite sp;
    public Sprite sp2;
    bool muted;
    // Start is called before the first frame update
    void Start()
    {
        muted = false;
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void OnClick()
    {
        // The bgm object and this button's sprite always flip together.
        if (!muted)
        {
            bgm.SetActive(false);
            this.GetComponent<Image>().sprite = sp2;
            muted = true;
        }
        else
        {
            bgm.SetActive(true);
            this.GetComponent<Image>().sprite = sp;
            muted = false;
        }
    }
}
