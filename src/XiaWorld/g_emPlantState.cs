/*
 * Names plant states; None is 0, the default, HarvestedDie 1.
 */
namespace XiaWorld
{
    public enum g_emPlantState
    {
        None,
        HarvestedDie
    }
}
