/*
 * Names two race types: Wisdom is 0 and default, Animal 1.
 */
namespace XiaWorld
{
    public enum g_emNpcRaceType
    {
        Wisdom,
        Animal
    }
}
