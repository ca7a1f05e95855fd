using UnityEngine;
using UnityEngine.UI;

public class UI_3 : MonoBehaviour
{
    public AudioSource ice;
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
        // Level 100 has no next level, and a load already running blocks another.
        if(Game.load==false&&Game.levelnum!=100)
        {
            ice.Play();
            new Game().levelLoda(Game.levelnum+1);
        }
        
    }
}
