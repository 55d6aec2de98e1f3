// Stand-in for Unity's UnityEngine.LayerMask (engine absent here).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        // The project's layer table (Unity's built-in layers, then the game's: indices as src's constants).
        static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
            s_Names[10] = "Platform";
            s_Names[11] = "Hero";
            s_Names[12] = "DeathPit";
            s_Names[13] = "Enemy";
            s_Names[16] = "Projectile";
            s_Names[18] = "Chest";
        }

        // -1 for a name that is not in the table.
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(s_Names, layerName);
        }
    }
}
