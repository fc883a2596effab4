using System.Collections.Generic;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// The thing's view: a GameObject at the thing's position and the last message of each kind
    /// the logic sent it ("SetTitle", "RemoveItem"...). It draws nothing.
    /// </summary>
    public class ThingView
    {
        public Thing thing;
        public GameObject gameObject;
        public Dictionary<string, object> Messages = new Dictionary<string, object>();

        /// <summary>The floating name over an item or an NPC.</summary>
        public Wnd_ThingHUD HUD;

        public ThingView(Thing t)
        {
            thing = t;
            gameObject = new GameObject("Thing_" + t.ID);
            UpdatePos();
            if (t is ItemThing || t is Npc)
            {
                HUD = Wnd_ThingHUD.Get(t);
            }
        }

        public void UpdatePos()
        {
            gameObject.transform.position = thing.ViewPos;
        }

        public void SendViewMessage(string msg, object param)
        {
            Messages[msg] = param;
        }

        /// <summary>A felled tall plant: its standing view ends before it is removed.</summary>
        public void CutEnd()
        {
            gameObject.SetActive(false);
        }

        public void Destroy()
        {
            if (HUD != null)
            {
                HUD.Dispose();
            }
            Object.Destroy(gameObject);
        }
    }
}
