// Stand-in for the SimpleJSON library, which the game names in using directives but takes nothing
// from. An empty namespace is not seen from another assembly, so it holds one internal marker type.
namespace SimpleJSON { internal static class NamespaceMarker { } }
