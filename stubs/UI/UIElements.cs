// Stands in for Unity: the UnityEngine.UIElements namespace, which a script imports but never uses.
namespace UnityEngine.UIElements
{
    internal static class NamespaceMarker
    {
    }
}
