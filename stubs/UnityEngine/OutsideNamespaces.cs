// Plain stand-ins for outside namespaces that the SDK's files import and never use: Unity's UI
// module and the FullSerializer library. A namespace in a referenced assembly exists only where
// it holds a type, so each holds one empty internal type.
namespace UnityEngine.UI
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace FullSerializer
{
	internal static class NamespacePlaceholder
	{
	}
}
