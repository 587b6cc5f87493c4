// Stand-in for Unity's UIBehaviour: the MonoBehaviour base of every UI component; IsActive says
// whether the component is enabled on an active object.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
