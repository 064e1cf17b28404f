// Stand-in for the Fungus asset's Flowchart: keeps its variables by name and logs the blocks it is
// asked to run. The blocks themselves (dialogue, menus, calls) are scene content and not written.
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public class Flowchart : MonoBehaviour
    {
        /// <summary>The variables by name (stand-in only: the host's show prints them).</summary>
        public readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        /// <summary>The names of the blocks asked for, in order.</summary>
        public readonly List<string> executedBlocks = new List<string>();

        public void SetBooleanVariable(string key, bool value) => variables[key] = value;
        public void SetIntegerVariable(string key, int value) => variables[key] = value;
        public void SetFloatVariable(string key, float value) => variables[key] = value;

        public bool GetBooleanVariable(string key) => variables.TryGetValue(key, out object v) && (bool)v;
        public int GetIntegerVariable(string key) => variables.TryGetValue(key, out object v) ? (int)v : 0;
        public float GetFloatVariable(string key) => variables.TryGetValue(key, out object v) ? (float)v : 0f;

        public void ExecuteBlock(string blockName)
        {
            Debug.Log(name + ": block " + blockName);
            executedBlocks.Add(blockName);
        }
    }
}
