// Stand-in for the UnityEngine.UI namespace: the game writes `using UnityEngine.UI;` but uses none of
// its types, so this namespace holds only the marker below that lets that using resolve.
namespace UnityEngine.UI
{
	// Empty on purpose: it exists only so that the namespace exists.
	public static class NamespaceMarker
	{
	}
}
