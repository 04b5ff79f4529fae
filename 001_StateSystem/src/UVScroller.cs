/*
 * Keeps the material across scene loads and scrolls its main texture offset by Time.time times
 * ScrollSpeed, scaled per axis.
 */
using UnityEngine;

public class UVScroller : MonoBehaviour 
{
	
	public	float ScrollSpeed = 0.1f;
	public	float Xoffset = 1.0f;
	public	float Yoffset = 1.0f;
	
	void Awake(){
		DontDestroyOnLoad(this.gameObject.renderer.material);
	}
	void Update() 
	{
		float offset = (Time.time * ScrollSpeed);
		renderer.material.SetTextureOffset("_MainTex", new Vector2(Xoffset * offset , Yoffset * offset));
		
	}
}
