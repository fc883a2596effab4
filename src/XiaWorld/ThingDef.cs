using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// The def of a thing (plant, item, building, npc), read from Settings/Things/*.xml by
    /// ThingDefs. Parts a kind does not use stay null. Numbers left out inherit from Parent
    /// (int.MinValue / float.MinValue = unset), then become 0.
    /// </summary>
    public class ThingDef
    {
        [XmlIgnore]
        public bool _Init;

        [XmlAttribute]
        public string Parent;

        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public g_emThingType Type;

        public string ThingName;

        public string Desc;

        public string TexPath;

        /// <summary>Tint of the thing's icon as #RRGGBB(AA); white when left out.</summary>
        [XmlElement("Color")]
        public string TexColor;

        public int Rate = int.MinValue;

        public int MaxStack = int.MinValue;

        public float MaxHealth = float.MinValue;

        public int SelectAble = int.MinValue;

        public g_emElementKind ElementKind;

        /// <summary>Tags like "Zhen,ItemShelf" (TagData.AddTags).</summary>
        public string Tags;

        public PlantData Plant;

        public HarvestData Harvest;

        public ItemData Item;

        public BuildingData Building;

        public LingData Ling;

        public NpcData Npc;

        [XmlIgnore]
        public Color Color
        {
            get
            {
                Color c = Color.white;
                string h = TexColor == null ? null : TexColor.TrimStart('#');
                if (h == null || h.Length < 6)
                    return c;
                c.r = System.Convert.ToInt32(h.Substring(0, 2), 16) / 255f;
                c.g = System.Convert.ToInt32(h.Substring(2, 2), 16) / 255f;
                c.b = System.Convert.ToInt32(h.Substring(4, 2), 16) / 255f;
                if (h.Length >= 8)
                    c.a = System.Convert.ToInt32(h.Substring(6, 2), 16) / 255f;
                return c;
            }
        }

        public string GetTexPath()
        {
            return string.IsNullOrEmpty(TexPath) ? "res/Sprs/thing/" + Name : TexPath;
        }

        public class PlantData
        {
            public g_emPlantKind Kind;
            /// <summary>Mask of the ground kinds it grows on (TerrainDef.SowPlace).</summary>
            public int SowPlaceKind = int.MinValue;
            public float FertilityMin = float.MinValue;
            /// <summary>Tags the terrain must have, '|' = any of them; empty = any terrain.</summary>
            public string SowPlaceTag;
            public int WildClusterRadius = int.MinValue;
            public int WildClusterSizeRangemin = int.MinValue;
            public int WildClusterSizeRangemax = int.MinValue;
            /// <summary>Game seconds from seed to grown.</summary>
            public float GrowTime = float.MinValue;
            public string GlowTexPath;
            public int CanMakeRoom = int.MinValue;
        }

        public class HarvestData
        {
            /// <summary>Tags saying how it is gathered (g_emHarvestTag names).</summary>
            [XmlArrayItem("li")]
            public List<g_emHarvestTag> Tags;
            public float HarvestValueMin = float.MinValue;
            /// <summary>What gathering, cutting or mining it gives.</summary>
            [XmlArrayItem("li")]
            public List<DropItemData> HarvestItems;

            public bool CheckHarvestTag(g_emHarvestTag tag)
            {
                return Tags != null && Tags.Contains(tag);
            }
        }

        public class ItemData
        {
            public g_emItemLable Lable;
            public g_emItemKind Kind;
            /// <summary>Set for food.</summary>
            public FoodData Food;
            public EquipData Equip;
            public BeMadeData BeMade;
        }

        public class FoodData
        {
            /// <summary>Food need a unit fills.</summary>
            public float Nutrition = float.MinValue;
        }

        public class EquipData
        {
            public g_emWeaponKind WeaponKind;
            public float Damage = float.MinValue;
            [XmlArrayItem("li")]
            public List<NpcDamagePackUnit> AtkDamage;
        }

        /// <summary>What making it costs: stuff of the categories listed, or fixed items.</summary>
        public class BeMadeData
        {
            [XmlArrayItem("li")]
            public List<string> StuffCategories;
            public int CostStuffCount = int.MinValue;
            [XmlArrayItem("li")]
            public List<ItemGroup> CostItems;
            /// <summary>Work (seconds) making it takes.</summary>
            public float WorkLoad = float.MinValue;
            /// <summary>Tag of the buildings whose production menu offers it (items).</summary>
            public string MakeBy;
        }

        public class BuildingData
        {
            /// <summary>Cells it covers (1 when unset).</summary>
            public int Width = int.MinValue;
            public int Height = int.MinValue;
            public int IsBed = int.MinValue;
            public int OwnerCount = int.MinValue;
            public int BePackage = int.MinValue;
            public int IsFloor = int.MinValue;
            public int IsDoor = int.MinValue;
            public int CanMakeRoom = int.MinValue;
            public BeMadeData BeMade;
        }

        /// <summary>How the thing exchanges ling with the map (LingMapData).</summary>
        public class LingData
        {
            public float LingNum = float.MinValue;
            public float Attenuation = float.MinValue;
            public float Absorption = float.MinValue;
            public float Accommodate = float.MinValue;
            public float TempRate = float.MinValue;
        }

        public class NpcData
        {
            /// <summary>NpcRaceDef name.</summary>
            public string Race;
        }
    }
}
