using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// A plant, or a mine (def.Plant.Kind == Mine) or an object placed like one. A living plant
    /// grows (GrowProgress 0..100), then ripens (HarvestProgress 0..100, > 50 harvestable).
    /// Work on it is done through Mine / DoHarvest / Cut, which the commands call; a mine's health is
    /// what mining takes away.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PlantThing : Thing
    {
        [JsonProperty] public float GrowProgress;
        [JsonProperty] public float HarvestProgress;
        [JsonProperty] public bool GlowPlant;
        [JsonProperty] public g_emPlantState PlantState;

        public override g_emThingType ThingType => g_emThingType.Plant;
        public bool IsAlive => !IsDeath && PlantState != g_emPlantState.HarvestedDie;
        /// <summary>A mine is rock: it blocks the way until it is mined out.</summary>
        protected override int WalkCost => def.Plant.Kind == g_emPlantKind.Mine ? AStarNode.BlockCost : 0;
        bool Grows => def.Plant.Kind == g_emPlantKind.HighPlant || def.Plant.Kind == g_emPlantKind.LowPlant;

        public override void Init(ThingDef def, Map map)
        {
            bool fresh = DefName == null;
            base.Init(def, map);
            if (fresh && !Grows)
                GrowProgress = 100f;
        }

        bool HasCrop => def.Harvest != null && def.Harvest.HarvestItems != null && def.Harvest.HarvestItems.Count > 0;

        /// <summary>Growth in game seconds: GrowTime to grow up, half of it again to ripen, faster on fertile ground.</summary>
        public override void Step(float dt)
        {
            if (!IsAlive || !Grows || !AtG)
                return;
            float speed = dt * Mathf.Max(0.2f, map.GetFertility(Key)) * 100f / Mathf.Max(1f, def.Plant.GrowTime);
            if (GrowProgress < 100f)
            {
                GrowProgress = Mathf.Min(100f, GrowProgress + speed);
                UpdateSize();
            }
            else if (HarvestProgress < 100f && HasCrop)
                HarvestProgress = Mathf.Min(100f, HarvestProgress + speed * 2f);
        }

        /// <summary>The view's scale follows growth (a third at seed, full when grown).</summary>
        public void UpdateSize(bool anim = true)
        {
            if (View != null)
                View.gameObject.transform.localScale = Vector3.one * (0.3f + 0.7f * GrowProgress / 100f);
        }

        /// <summary>Drops the ripe crop (scaled by HarvestProgress) and starts ripening again; a low plant dies of it.</summary>
        public void DoHarvest(Npc npc, bool player = true)
        {
            if (!HasCrop || HarvestProgress <= 0f || !(def.Harvest.CheckHarvestTag(g_emHarvestTag.Harvest)
                || def.Harvest.CheckHarvestTag(g_emHarvestTag.SquatCollection) || def.Harvest.CheckHarvestTag(g_emHarvestTag.StandCollection)))
                return;
            map?.DropItems(def.Harvest.HarvestItems, npc, Key, HarvestProgress / 100f, player, player);
            HarvestProgress = 0f;
            if (def.Plant.Kind == g_emPlantKind.LowPlant)
                PlantState = g_emPlantState.HarvestedDie;
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, this);
        }

        /// <summary>What a plant cut down (Cut) or a mine dug out (Dig) leaves, by its growth.</summary>
        public void DoDrop(Npc npc, bool player = true)
        {
            if (!HasCrop || map == null || !(def.Harvest.CheckHarvestTag(g_emHarvestTag.Cut) || def.Harvest.CheckHarvestTag(g_emHarvestTag.Dig)))
                return;
            map.DropItems(def.Harvest.HarvestItems, npc, Key, Grows ? GrowProgress / 100f : 1f, player, player);
        }

        /// <summary>Takes a cut plant away.</summary>
        public void CutRemove()
        {
            ThingMgr.Instance.RemoveThing(this);
        }

        /// <summary>Mining work: takes work off the mine's health; true once it is mined out (drops, removed).</summary>
        public bool Mine(Npc npc, float work)
        {
            Health -= work;
            if (Health > 0f)
                return false;
            DoDrop(npc);
            m_bDeath = true;
            ThingMgr.Instance.RemoveThing(this);
            return true;
        }

        /// <summary>Logging or clearing done: a ripe crop comes first, then the plant's drops, then it goes.</summary>
        public void Cut(Npc npc)
        {
            if (HarvestProgress > 50f)
                DoHarvest(npc);
            DoDrop(npc);
            if (View != null)
                View.CutEnd();
            CutRemove();
        }

        protected override void OnDeath(g_emDamageSource source)
        {
            if (def.Plant.Kind == g_emPlantKind.Mine)
                DoDrop(null, false);
            base.OnDeath(source);
        }
    }
}
