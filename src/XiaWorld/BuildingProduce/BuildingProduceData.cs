/*
 * A JSON-saved production order that stores its item as DefName and resolves the ThingDef from
 * ThingMgr on first use, caching the result.
 */
using Newtonsoft.Json;

namespace XiaWorld.BuildingProduce
{
    /// <summary>One order of a building: Count of item thingDef, made by Maker (0 = anyone), Done = work so far.</summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class BuildingProduceData
    {
        [JsonProperty] public string name;
        [JsonProperty] public string DefName;
        [JsonProperty] public int Count = 1;
        [JsonProperty] public int Maker;
        [JsonProperty] public string Param;
        [JsonProperty] public float Done;
        ThingDef _def;

        public ThingDef thingDef
        {
            get { return _def ?? (_def = ThingMgr.Instance.GetDef(g_emThingType.Item, DefName)); }
            // Setting the def also rewrites DefName, so the saved name always follows the def;
            // setting null clears both.
            set { _def = value; DefName = value?.Name; }
        }

        /// <summary>
        /// Falls back to 5 when the item has no BeMade entry or its workload is not positive.
        /// </summary>
        public float WorkLoad => thingDef.Item.BeMade != null && thingDef.Item.BeMade.WorkLoad > 0 ? thingDef.Item.BeMade.WorkLoad : 5f;

        public BuildingProduceData Clone()
        {
            // A shallow copy that shares the strings and the cached def but starts with no work
            // done.
            var d = (BuildingProduceData)MemberwiseClone();
            d.Done = 0f;
            return d;
        }
    }
}
