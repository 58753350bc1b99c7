// Stand-in for UnityEngine.UI.InputField: holds the typed text and shows it in its text component.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private Text m_TextComponent;

        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? string.Empty;
                if (m_TextComponent != null) m_TextComponent.text = m_Text;
            }
        }
    }
}
