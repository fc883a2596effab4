/// <summary>
/// A table read from a tab-separated file. FightMgr declares one (FightDamage) and fills it from
/// nothing: its damage tables come from FightDef.xml, so the type holds no data.
/// </summary>
public class KTabObject
{
}
