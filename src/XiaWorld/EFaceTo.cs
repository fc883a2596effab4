/*
 * Three facing directions an object can have: top, bottom and left.
 */
namespace XiaWorld
{
    public enum EFaceTo
    {
        Top,
        Bottom,
        Left
    }
}
