/*
 * Clones a material for overlay drawing without changing the source.
 */
using UnityEngine;

public class MaterialUtil : MonoBehaviour
{
    /// <summary>
    /// オーバーレイ用のマテリアルを作成する。
    /// </summary>
    public static Material MakeOverlayMaterial(Material oldMaterial)
    {
		Material mtrl = new Material(oldMaterial);
    	mtrl.name += " +Overlay";
    	mtrl.hideFlags = HideFlags.DontSave;
    	// Queue 3001 is one past Unity's Transparent queue of 3000.
    	mtrl.renderQueue = 3001;
        
    	return mtrl;
    }
}
