/*
 * Flattens a stack of textures into one square texture, each later layer's pixels replacing
 * earlier ones wherever they have any alpha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TextureCombineUtility : MonoBehaviour {
	
    public static Texture2D Flatten(MonoBehaviour caller, Texture2D[] combines, int size) {
        Texture2D newTexture = new Texture2D(size, size);
        // The coroutine does all its pixel work before its first yield, so the texture is filled
        // and applied when this returns.
        caller.StartCoroutine(DoTextureCombine(combines, size, newTexture));
        return newTexture;
    }
	
	public static IEnumerator DoTextureCombine(Texture2D[] combines, int size, Texture2D newTexture) {
		
		int i = 0;
		int l = combines.Length;
        Color32[] newColors = newTexture.GetPixels32();
		
		int xx = newTexture.width;
		int yy = newTexture.height;
		
		while (i < l) {
			
			int x = 0;
			int y = 0;
			
			Color32[] combineColors = combines[i].GetPixels32();
			
			while(y < yy)
			{
				while(x < xx)
				{
					Color32 mainPixel = newColors[y * xx + x];
					// Sources are indexed by the output width, so each needs at least size*size
					// pixels at that width.
					Color32 newPixel = combineColors[y * xx + x];
					float f = newPixel.a;
					f /= 255f;
					// Any alpha above zero replaces the pixel whole, so layer order alone decides
					// the result.
					if(newPixel.a > 0) {
						mainPixel = newPixel;
					}
					
					newColors[y * xx + x] = mainPixel;
					
					x++;
				}
				x = 0;
				y++;
			}
			
			y = 0;
			
			i++;
		}
		
		newTexture.SetPixels32(newColors);
        newTexture.Apply();
		
		yield return new WaitForEndOfFrame();
    }
}
