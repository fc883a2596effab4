using System;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// One command button shown for a selected thing or area. A null delegate means the default:
    /// shown, pressable, not lit, no marker.
    /// </summary>
    public class ThingUIActionBntBase
    {
        public string Name;
        public string Desc;
        public string Icon;
        public string Flag;
        public bool Hide;
        public g_emBehaviourWorkKind WorkKind;
        public Func<Thing, AreaBase, bool> IsVaild;
        public Func<Thing, AreaBase, bool> IsEnable;
        public Func<Thing, AreaBase, bool> IsActed;
        public Action<Thing, AreaBase> Act;
        public Func<Thing, AreaBase, Vector3> GetTargetPos;
    }
}
