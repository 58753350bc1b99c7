// Stand-in for UnityEngine.UI.Text and UnityEngine.TextAnchor: holds the string and its alignment.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            // Only stored here; Unity also marks the text's layout and mesh for rebuild.
            set { m_Alignment = value; }
        }
    }
}
