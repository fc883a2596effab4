/*
 * Records a skill cast's target as either a thing, saved to JSON by its ID, or a grid key. Key and
 * Pos prefer the thing and fall back to TargetKey.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld.Fight
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SkillCastData
    {
        [JsonProperty]
        public string Skill;
        [JsonProperty]
        public int TargetKey;
        [JsonProperty]
        public int ThingID;
        public SkillCastData()
        {
        }

        /// <summary>
        /// Not serialised. It is looked up lazily from ThingID, where 0 means no thing, and a
        /// failed lookup is retried on each read.
        /// </summary>
        Thing _Thing;
        public Thing Thing
        {
            get
            {
                if (_Thing == null && ThingID > 0)
                {
                    _Thing = ThingMgr.Instance.FindThingByID(ThingID);
                }
                return _Thing;
            }
            set
            {
                if (value == null)
                {
                    _Thing = null;
                    ThingID = 0;
                }
                else
                {
                    // Setting a non-null value stores the thing and its ID.
                    _Thing = value;
                    ThingID = value.ID;
                }
            }
        }
        public int Key => Thing != null ? Thing.Key : TargetKey;
        public Vector3 Pos => Thing != null ? Thing.ViewPos : GridMgr.Inst.Grid2Postion(TargetKey);
    }
}
