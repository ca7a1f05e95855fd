// A plain stand-in for the Unity engine's UI (UnityEngine.UI), not Unity itself.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    /// <summary>
    /// An image on its object's CanvasRenderer.
    /// </summary>
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        float from;
        float to;
        float duration;
        float elapsed;
        bool fading;

        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

        /// <summary>
        /// Moves the alpha from where it is to alpha over duration seconds as frames pass.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            from = canvasRenderer.GetAlpha();
            to = alpha;
            this.duration = duration;
            elapsed = 0;
            fading = true;
        }

        void Update()
        {
            if (fading)
            {
                elapsed += Time.deltaTime;
                canvasRenderer.SetAlpha(Mathf.Lerp(from, to, elapsed / duration));
                fading = elapsed < duration;
            }
        }
    }
}
