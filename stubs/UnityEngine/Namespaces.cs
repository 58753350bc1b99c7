// Stand-in for the UnityEngine sub-namespaces that src/ opens with a `using` but takes no type from.
namespace UnityEngine.Networking { }
namespace UnityEngine.Rendering { }
namespace UnityEngine.Assertions { }
