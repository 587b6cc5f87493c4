// Stand-in for Unity's UI Image: a Graphic whose color the code tints (button backgrounds).
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
    }
}
