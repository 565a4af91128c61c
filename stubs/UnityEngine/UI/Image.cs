// Stand-in for UnityEngine.UI.Image: holds its sprite and fill amount (sprites are blank
// placeholders, so there is nothing to draw).
namespace UnityEngine.UI
{
    public partial class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value)
                    return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (m_FillAmount == clamped)
                    return;
                m_FillAmount = clamped;
                SetVerticesDirty();
            }
        }

        // Sprites are blank and have no size, so the rect is left as it is.
        public void SetNativeSize()
        {
        }
    }
}
