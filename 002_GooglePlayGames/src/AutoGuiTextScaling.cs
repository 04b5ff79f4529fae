using UnityEngine;

// Attach to a GUIText object to scale the text.
public class AutoGuiTextScaling : MonoBehaviour {
	
	public bool bScalePosX = true;
	public bool bScalePosY = true;
	
	/// <summary>
	/// Rescale the text (by altering the pixel offset) when the screen size changes.
	/// </summary>
	private int MaxResX = 1280;
	/// <summary>
	/// Starts at 1280x800, so on the first OnGUI a different screen rescales offsets authored for
	/// that size.
	/// </summary>
	private int MaxResY = 800;
	private void OnGUI()
	{		
		if(MaxResX == Screen.width && MaxResY == Screen.height) return; // No change			
		float fScreenSizeMult = (float)Screen.width / (float)MaxResX;
		float fScreenSizeMultY = (float)Screen.height / (float)MaxResY;
		// A disabled axis keeps its offset unchanged.
		if (!bScalePosX) fScreenSizeMult = 1.0f;
		if (!bScalePosY) fScreenSizeMultY = 1.0f;
			
		GUIText txt = GetComponent<GUIText>();
		txt.pixelOffset = new Vector2(fScreenSizeMult * txt.pixelOffset.x, fScreenSizeMultY * txt.pixelOffset.y);
		// Stored after scaling, so later frames return early until the size changes again; e.g.
		// 1280 to 640 wide halves x once.
		MaxResX = Screen.width;
		MaxResY = Screen.height;
	}
}
