// Stand-in for the fog-of-war asset (FoW): its integer 2D vector, used for the fog's resolution.
namespace FoW
{
    public struct Vector2i
    {
        public int x;
        public int y;

        public Vector2i(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
