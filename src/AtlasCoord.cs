/*
 * Describes an integer rectangle by its top-left corner and size.
 */
namespace Ralvelia
{
    public struct AtlasCoord
    {
        public int left;
        public int top;
        public int width;
        public int height;
    }
}
