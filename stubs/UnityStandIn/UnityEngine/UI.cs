// Stand-in for UnityEngine.UI (uGUI), which the game names in using directives but takes nothing
// from. An empty namespace is not seen from another assembly, so it holds one internal marker type.
namespace UnityEngine.UI { internal static class NamespaceMarker { } }
