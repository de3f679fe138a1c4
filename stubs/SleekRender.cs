// Stand-in for the SleekRender post-processing plug-in: it holds its settings; the effect belongs to a
// renderer, which there is none of.
using UnityEngine;

namespace SleekRender
{
	public class SleekRenderSettings
	{
	}

	public class SleekRenderPostProcess : MonoBehaviour
	{
		public SleekRenderSettings settings;
	}
}
