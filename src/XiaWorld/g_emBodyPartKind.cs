/*
 * Names two body part kinds: Bone is 0, Meridian 1.
 */
namespace XiaWorld
{
    public enum g_emBodyPartKind
    {
        Bone,
        Meridian
    }
}
