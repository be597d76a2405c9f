// Stand-ins for two plug-in namespaces that the scripts import but do not use; a namespace only
// reaches another assembly through a type, so each holds an empty marker.
namespace DG.Tweening { internal static class Marker { } }
namespace PathologicalGames { internal static class Marker { } }
