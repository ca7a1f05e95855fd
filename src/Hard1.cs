using UnityEngine;
using UnityEngine.UI;

public class Hard1 : MonoBehaviour
{
    public GameObject key;
    private Vector3 v = Vector3.zero;
    private Vector3 keyv = Vector3.zero;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Exact float equality, so this only fires when the key has been placed on precisely this
        // cell, not merely near it.
        if (key.transform.position == new Vector3(0,-145.5f,-1f))
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, 180), 0.05f);
            key.transform.rotation = Quaternion.Slerp(key.transform.rotation, Quaternion.Euler(0, 0, 180), 0.05f);
            key.transform.localScale = Vector3.SmoothDamp(key.transform.localScale, new Vector3(0.01f, 0.01f, 0.01f), ref keyv, 0.2f);
            transform.localScale = Vector3.SmoothDamp(transform.localScale, new Vector3(0.01f, 0.01f, 0.01f), ref v, 0.2f);
            // Alpha moves 5*deltaTime of the way from its current value toward zero each frame.
            gameObject.GetComponent<SpriteRenderer>().color = new Color(255f, 255f, 255f, Mathf.Lerp(gameObject.GetComponent<SpriteRenderer>().color.a, 0, 5f * Time.deltaTime));
            // SmoothDamp approaches the target asymptotically, so this exact comparison may never
            // become true.
            if (key.transform.localScale == new Vector3(0.01f, 0.01f, 0.01f) || transform.localScale == new Vector3(0.01f, 0.01f, 0.01f))
            {
                Destroy(key.gameObject);
                Destroy(gameObject);
            }
        }
    }
}
