/*
 * Names five UI logic modes, Select (0) through IndividualCommand (4).
 */
namespace XiaWorld
{
    public enum g_emUILogicMode
    {
        Select,
        Command,
        Area,
        Build,
        IndividualCommand
    }
}
