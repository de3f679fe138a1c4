namespace Ralvelia
{
	/** @brief Particle textures named by the grid effects, as indices into the atlas.
	 */
	public enum ParticleType
	{
		LINE = (int)AtlasIndex0.STREAK0,
		BIG_BLIP = (int)AtlasIndex0.DOT_GLOW1,
		BIG_GLOW = (int)AtlasIndex0.DOT_GLOW0,
		CIRCLE_LINE = (int)AtlasIndex0.OUTLINE_GLOW1,
		SHINE_LEFT = (int)AtlasIndex0.GRADIENT_LEFT,
		SHINE_RIGHT = (int)AtlasIndex0.GRADIENT_RIGHT
	}
}
