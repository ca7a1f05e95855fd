/*
 * Each frame draws a random integer from 0 to 9999 and occasionally plays one sound: bell on 0–1,
 * diving on 2–3, sand on 5–6.
 */
using UnityEngine;
using UnityEngine.UI;
public class BgBGM : MonoBehaviour
{
    public AudioSource bell;
    public AudioSource diving;
    public AudioSource sand;
    int ra;

    void Start()
    {
        
    }

    void Update()
    {
        ra = Random.Range(0,10000);
        if(ra <= 1){
            bell.Play();
        }else if(ra >1 && ra <= 3){
            diving.Play();
        }else if(ra > 4 && ra <= 6){
            sand.Play();
        }
    }
}
