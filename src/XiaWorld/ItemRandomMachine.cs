using UnityEngine;

namespace XiaWorld
{
    /// <summary>Makes an item of a def (not yet on the ground) with a random quality and a rate within min..max.</summary>
    public static class ItemRandomMachine
    {
        /// <summary>addq >= 0 fixes the quality (0..1); otherwise it is rolled. The stuff's Rate adds to the def's.</summary>
        public static ItemThing RandomItem(string name, string stuff, int min, int max, float addq = -1f)
        {
            var item = ThingMgr.Instance.AddItemThing(0, name, World.Instance.map, 1, false, stuff);
            if (item == null)
                return null;
            item.Quality = addq >= 0f ? Mathf.Clamp01(addq) : World.RandomRange(0f, 1f);
            int rate = item.def.Rate + (item.StuffDef != null ? item.StuffDef.Rate : 0);
            item.SetRate(Mathf.Clamp(rate, min, Mathf.Max(min, max)));
            return item;
        }
    }
}
