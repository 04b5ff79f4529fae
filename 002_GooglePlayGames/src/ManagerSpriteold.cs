/*
 * Plays a flipbook animation by moving a material's texture offset and scale across a list of
 * frame rectangles. While animating, Update picks the frame from elapsed time at m_FPS and wraps
 * it over m_NumFrames. Awake and Start both show frame 0, and the public methods only switch the
 * animation on or off.
 */
using UnityEngine;

public class ManagerSpriteold : MonoBehaviour
{
	public int m_FPS = 15;
	public int m_NumFrames = 6;
	public Rect[] m_Frames;
	private bool m_Animate = true;
	
	void Awake()
	{
		SetStartingFrame(0);
	}
	
	void Start()
	{
		SetStartingFrame(0);
	}
	
	public void StartAnimating()
	{
		m_Animate = true;
	}
	
	public void StopAnimating()
	{
		m_Animate = false;
	}
	
	public void SetAnimationState(bool _shouldAnimate)
	{
		m_Animate = _shouldAnimate;
	}
	
	void Update()
	{
		
		if(!m_Animate)
		{
			return;
		}
		// Get the current frame
		float t_index = Time.time * m_FPS;
		// For example, at 2.1 s and 15 fps the index is 31.5, which truncates to 31, and 31 % 6
		// gives frame 1. m_Frames needs at least m_NumFrames entries.
		int t_frame = (int)t_index % m_NumFrames;

		// Set the texture offset
		renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(m_Frames[t_frame].x, m_Frames[t_frame].y));
		
		// Set the texture scale
		renderer.sharedMaterial.SetTextureScale("_MainTex", new Vector2(m_Frames[t_frame].width, m_Frames[t_frame].height));
	}
	
	/// <summary>
	/// The index must be within m_Frames. Each Rect's x and y become the offset, and its width and
	/// height become the scale.
	/// </summary>
	public void SetStartingFrame(int _FrameIndex)
	{
        // Set the texture offset
        renderer.material.SetTextureOffset("_MainTex", new Vector2(m_Frames[_FrameIndex].x, m_Frames[_FrameIndex].y));
                
        // Set the texture scale
        renderer.material.SetTextureScale("_MainTex", new Vector2(m_Frames[_FrameIndex].width, m_Frames[_FrameIndex].height));
	}
}
