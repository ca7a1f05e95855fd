/*
 * Destroys any object whose collider enters this trigger and adds one to the shared Game.exitnum
 * counter.
 */
using UnityEngine;
using UnityEngine.UI;
public class Die : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D other){
        Destroy(other.gameObject);
        Game.exitnum++;
    }
}
