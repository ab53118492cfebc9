// Namespace stand-ins for assets that src/ names in using directives and never calls into.
namespace KoboldFramework { internal static class NamespaceMarker { } }
namespace KoboldFramework.Actors { internal static class NamespaceMarker { } }
namespace HutongGames.PlayMaker { internal static class NamespaceMarker { } }
namespace SimpleJSON { internal static class NamespaceMarker { } }
