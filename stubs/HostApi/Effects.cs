// Stand-in for the host editor's API: installed plug-ins, their presets and effects made from
// them, written from what src/ calls.
using System;
using System.Collections.Generic;

namespace Sony.Vegas
{
    public class EffectPreset
    {
        public EffectPreset(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// A node in the host's tree of installed plug-ins.
    /// </summary>
    public class PlugInNode
    {
        public PlugInNode(string name, Guid classID, params string[] presetNames)
        {
            this.Name = name;
            this.ClassID = classID;
            this.Children = new List<PlugInNode>();
            this.Presets = new List<EffectPreset>();
            if (presetNames != null)
            {
                foreach (string presetName in presetNames)
                {
                    this.Presets.Add(new EffectPreset(presetName));
                }
            }
        }

        public string Name { get; private set; }

        public Guid ClassID { get; private set; }

        public List<PlugInNode> Children { get; private set; }

        public List<EffectPreset> Presets { get; private set; }

        /// <summary>
        /// Searches the tree below this node, depth first; null if no node has that class ID.
        /// </summary>
        public PlugInNode GetChildByClassID(Guid classID)
        {
            foreach (PlugInNode child in this.Children)
            {
                if (child.ClassID == classID)
                {
                    return child;
                }
                PlugInNode found = child.GetChildByClassID(classID);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// An instance of a plug-in, e.g. the transition on an event's fade.
    /// </summary>
    public class Effect
    {
        private string preset;

        public Effect(PlugInNode plugIn)
        {
            if (plugIn == null)
            {
                throw new ArgumentNullException("plugIn");
            }
            this.PlugIn = plugIn;
        }

        public PlugInNode PlugIn { get; private set; }

        /// <summary>
        /// The name of one of the plug-in's presets, or null for the plug-in's defaults.
        /// </summary>
        public string Preset
        {
            get
            {
                return this.preset;
            }
            set
            {
                if (value != null && !this.PlugIn.Presets.Exists(p => p.Name == value))
                {
                    throw new ArgumentException("The plug-in '" + this.PlugIn.Name + "' has no preset named '" + value + "'.");
                }
                this.preset = value;
            }
        }
    }
}
