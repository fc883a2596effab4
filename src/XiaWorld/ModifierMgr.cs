/*
 * Loads the modifier definitions from one XML file into a name-keyed dictionary and resolves each
 * against its parent in a second pass. It builds modifier instances by reflection from a
 * definition's class name. A modifier gets its def, scale and duration at creation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using XiaWorld.Modifier;

namespace XiaWorld
{
    /// <summary>
    /// The modifier defs (Settings/Modifier/Modifiers.xml), each resolved against its Parent (or
    /// ModifierDef._Base) when loaded, and the making of a modifier: the class its ClassName
    /// names in XiaWorld.Modifier.
    /// </summary>
    public class ModifierMgr : IManagerModule
    {
        public static ModifierMgr Instance { get; private set; }

        private DefDict<ModifierDef> m_mapDefs = new DefDict<ModifierDef>();

        public override void Init()
        {
            Instance = this;
            // Clearing first lets Init run again without keeping defs from an earlier load.
            m_mapDefs.Clear();
            try
            {
                string content = GFileUtil.ReadTXT("Settings/Modifier/Modifiers.xml", false);
                var defs = (ModifierDefs)new XmlSerializer(typeof(ModifierDefs)).Deserialize(new StringReader(content));
                // Every def is registered before any is resolved, so a def may name a parent that
                // appears later in the file.
                foreach (ModifierDef def in defs.Defs)
                {
                    // A duplicate Name overwrites the earlier def.
                    m_mapDefs[def.Name] = def;
                }
                foreach (ModifierDef def in defs.Defs)
                {
                    DefFile.Resolve(m_mapDefs, def);
                }
            }
            catch (Exception ex)
            {
                // A read or parse failure is only logged; the manager keeps whatever defs were
                // added before it.
                KLog.Err(ex.ToString());
            }
        }

        public override void Destroy()
        {
            m_mapDefs.Clear();
            Instance = null;
        }

        public ModifierDef GetDef(string name)
        {
            return m_mapDefs.GetDef(name);
        }

        public ModifierBase CreateModifier(string name, float scale = 1f)
        {
            ModifierDef def = GetDef(name);
            if (def == null)
            {
                KLog.Err("Modifier not found: " + name);
                return null;
            }
            // A def with no ClassName falls back to Modifier_Normal. The type is looked up in the
            // assembly that holds ModifierBase.
            Type type = typeof(ModifierBase).Assembly.GetType("XiaWorld.Modifier." + (def.ClassName ?? "Modifier_Normal"));
            var mod = (ModifierBase)Activator.CreateInstance(type);
            mod.Name = name;
            mod.def = def;
            mod.scale = scale;
            // A negative Duration is stored as zero.
            mod.Duration = def.Duration > 0f ? def.Duration : 0f;
            return mod;
        }
    }
}
