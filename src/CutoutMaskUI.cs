/*
 * An Image that renders with a copy of its material, made again only when that material changes,
 * with the stencil test set to NotEqual so it draws only where the stencil differs.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutoutMaskUI : Image
{
    Material baseMaterial;
    Material cutoutMaterial;

    public override Material materialForRendering
    {
        get
        {
            Material material = base.materialForRendering;
            if (cutoutMaterial == null || baseMaterial != material)
            {
                if (cutoutMaterial != null) { Destroy(cutoutMaterial); }
                baseMaterial = material;
                cutoutMaterial = new Material(baseMaterial);
                cutoutMaterial.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            }
            return cutoutMaterial;
        }
    }
}
