using UnityEngine;

/// <summary>
/// Holds the level on screen and runs the change of level: levelLoda starts it, the old level's
/// pieces fall into Die, and once Die has counted them all the new level comes in.
/// </summary>
public class Game : MonoBehaviour
{
    public static int levelnum;
    public static int oldlevelnum;
    /// <summary>
    /// True from levelLoda until every piece of the old level is counted out.
    /// </summary>
    public static bool load;
    public static int exitnum;
    /// <summary>
    /// Piece total of each level, by level number (up to 100).
    /// </summary>
    public static int[] lnum = new int[101];
    /// <summary>
    /// 1 for each level passed.
    /// </summary>
    public static int[] passNum = new int[101];
    /// <summary>
    /// Level prefabs by level number; the scene fills it.
    /// </summary>
    public GameObject[] levels;
    // Static, so that levelLoda works on any Game, as Choose and UI_3 call it on a new one.
    static GameObject level;

    void Start()
    {
        levelnum = PlayerPrefs.GetInt("Levelnum", 1);
        level = Instantiate(levels[levelnum]);
    }

    void Update()
    {
        if (load && exitnum == lnum[oldlevelnum])
        {
            Destroy(level);
            level = Instantiate(levels[levelnum]);
            load = false;
        }
    }

    public void levelLoda(int n)
    {
        lnum[levelnum] = level.GetComponentsInChildren<Rigidbody2D>().Length;
        passNum[levelnum] = 1;
        oldlevelnum = levelnum;
        levelnum = n;
        exitnum = 0;
        load = true;
    }
}
