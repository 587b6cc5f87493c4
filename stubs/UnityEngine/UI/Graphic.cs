// Stand-in for Unity's UI Graphic, Image and Text (string never null): holders of values.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [field: SerializeField] public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }

        [field: SerializeField] public FontStyle fontStyle { get; set; }
    }
}
