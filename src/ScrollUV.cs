/*
 * Scrolls a material's texture offset each frame at uvAnimationRate per second, writing it only
 * while the renderer is enabled.
 */
using UnityEngine;

public class ScrollUV : MonoBehaviour {
	
	public int materialIndex = 0;
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string textureName = "_MainTex";
	
	Vector2 uvOffset = Vector2.zero;
	
	void LateUpdate() 
	{
		// The offset keeps accumulating while the renderer is disabled, so scrolling resumes at
		// the advanced position.
		uvOffset += (uvAnimationRate * Time.deltaTime);
				
		if( renderer.enabled )
		{
			renderer.materials[materialIndex].SetTextureOffset( textureName, uvOffset );
		}
	}
}
