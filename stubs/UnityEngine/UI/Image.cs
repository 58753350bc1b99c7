// Stand-in for UnityEngine.UI.Image: holds its sprite and fill amount; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        // Sizes the rectangle to the sprite's own pixel size.
        public void SetNativeSize()
        {
            if (m_Sprite == null) return;
            ((RectTransform)transform).sizeDelta = m_Sprite.rect.size;
        }
    }
}
