// Stands in for Unity: the Input System InputSystemUIInputModule (found and disabled by scripts; it does not navigate).
using UnityEngine.EventSystems;

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : BaseInputModule
    {
    }
}
