/*
 * Holds integer position, size, offsets and advance for one character.
 */
namespace Ralvelia
{
    public struct CharacterInfo
    {
        public int x;
        public int y;
        public int width;
        public int height;
        public int xoffset;
        public int yoffset;
        public int xadvance;
    }
}
