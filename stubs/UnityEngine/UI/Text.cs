// Stand-in for Unity's UI Text: holds the shown string (never null), its color and font style.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set { m_FontStyle = value; }
        }
    }
}
