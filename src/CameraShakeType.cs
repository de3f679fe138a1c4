namespace Ralvelia
{
    /** @brief The events that can trigger a camera shake.
     */
    public enum CameraShakeType
    {
        PLAYER_HIT,
        PLAYER_DIE,
        BLOCK_DIE,
        DASH,
        SONIC_BOOM,
        ENEMY_DIE,
        BOSS_DIE,
        EXPLODE_BOMB,
        STANDARD_DROP,
        GRAY_EXPLOSION,
        BOMB_EXPLOSION,
        WIPER_EXPLOSION,
        QUICK_EXPLOSION,
        /// <summary>
        /// NUM is 13, the number of shake events above; keep it last.
        /// </summary>
        NUM
    }
}
