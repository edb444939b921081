// Stand-in for a devtodev namespace that the game names in a using directive but takes nothing
// from. An empty namespace is not seen from another assembly, so it holds one internal marker type.
namespace devtodev.analytics.storethirdparty { internal static class NamespaceMarker { } }
