// A plain stand-in for the Unity engine, not Unity itself: sound and sprites. Standard output is the
// speaker: a sound that plays prints "play NAME", NAME being its object's name.
using System;

namespace UnityEngine
{
    public class AudioSource : Component
    {
        public void Play()
        {
            Console.WriteLine("play " + gameObject.name);
        }
    }

    public class AudioListener : Component
    {
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Draws a UI element; its alpha is what CrossFadeAlpha moves.
    /// </summary>
    public class CanvasRenderer : Component
    {
        float alpha = 1;

        public float GetAlpha() => alpha;

        public void SetAlpha(float value)
        {
            alpha = value;
        }
    }
}
