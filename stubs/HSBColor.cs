// Stand-in for the HSBColor helper script: the real hue/saturation/brightness (HSV) to RGB conversion.
using System;
using UnityEngine;

public static class HSBColor
{
	// Hue in [0, 1] and wrapping; alpha is 1.
	public static Color ConvertToColor(float h, float s, float b)
	{
		h = (h % 1f + 1f) % 1f * 6f;
		int sector = Math.Min((int)h, 5);
		float f = h - sector;
		float p = b * (1f - s), q = b * (1f - s * f), t = b * (1f - s * (1f - f));
		switch (sector)
		{
			case 0: return new Color(b, t, p, 1f);
			case 1: return new Color(q, b, p, 1f);
			case 2: return new Color(p, b, t, 1f);
			case 3: return new Color(p, q, b, 1f);
			case 4: return new Color(t, p, b, 1f);
			default: return new Color(b, p, q, 1f);
		}
	}
}
