// Stand-in for UnityEngine.UI.GraphicRaycaster: a component that can be enabled or disabled; it casts nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
