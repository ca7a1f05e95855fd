using UnityEngine;
using UnityEngine.UI;

public class UI_4 : MonoBehaviour
{
    public AudioSource se;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void OnClick()
    {
        se.Play();
        // Saves the current level before quitting so it can be read back under the same key.
        PlayerPrefs.SetInt("Levelnum",Game.levelnum);
        Application.Quit();
    }
}
