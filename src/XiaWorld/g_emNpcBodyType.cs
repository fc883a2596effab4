/*
 * Declares an enum with no named members; only its default 0 exists.
 */
namespace XiaWorld
{
    public enum g_emNpcBodyType
    {
    }
}
