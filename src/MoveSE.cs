using UnityEngine;

public class MoveSE : MonoBehaviour
{
    /// <summary>
    /// Static so any script can call move(); holds whichever instance ran Start last, and is null
    /// until one has.
    /// </summary>
    public static AudioSource ms;
    // Start is called before the first frame update
    void Start()
    {
        ms = GetComponent<AudioSource>();
    }

    public static void move()
    {
        ms.Play();
    }
    // Update is called once per frame
    void Update()
    {

    }
}
