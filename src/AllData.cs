using UnityEngine;
using UnityEngine.UI;

public class AllData : MonoBehaviour
{
    /// <summary>
    /// Dead zone in world units; a drag must move farther than this along x or y before the piece
    /// picks a direction.
    /// </summary>
    public static int hand = 50;
    public static float rspeed = 0.1f;
    public static float gnum = 500f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }


}
