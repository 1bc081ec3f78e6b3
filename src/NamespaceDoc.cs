// Namespaces imported by some files that hold no type of their own yet.
namespace DorteRia.DataStructure { internal static class NamespaceDoc {} }
namespace DorteRia.PlayOn.RunAway.UI { internal static class NamespaceDoc {} }
