using UnityEngine;

namespace Sydelio.Common
{
    /// <summary>
    /// Frame-rate meter for the debug page: while enabled it averages the frames over each
    /// updateInterval of real time and shows the result in the corner of the screen.
    /// </summary>
    public class HUDFPS : MonoBehaviour
    {
        [SerializeField] private float updateInterval = 0.5f;

        private float accumulated;
        private int frames;
        private float fps;

        private void Update()
        {
            accumulated += Time.unscaledDeltaTime;
            frames++;
            if (accumulated >= updateInterval)
            {
                fps = frames / accumulated;
                accumulated = 0f;
                frames = 0;
            }
        }

        private void OnGUI()
        {
            GUILayout.Label(fps.ToString("F1") + " FPS");
        }
    }
}
