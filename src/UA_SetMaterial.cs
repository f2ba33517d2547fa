/*
 * A UA_Switch that, when its Key and Value match the global tag, puts material on the renderer, or
 * the whole materials list when it has entries; a mismatch changes nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class UA_SetMaterial : UA_Switch
{
    public Material material;
    public List<Material> materials;

    public string DisplayText = "Material";

    public override void OnStateChanged()
    {
        bool b = Evaluate();
        if (b)
        {
            if (materials == null || materials.Count == 0)
            {
                renderer.sharedMaterial = material;
            }
            else
            {
                renderer.sharedMaterials = materials.ToArray();
            }
        }
    }
}
