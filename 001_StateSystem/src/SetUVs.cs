/*
 * Picks one Rect from m_UVs by m_nUVIndex and applies its position as the texture offset and its
 * size as the texture scale of this renderer's _MainTex. Start applies it once; UpdateIndex
 * reapplies it after the index is changed.
 */
using UnityEngine;

public class SetUVs : MonoBehaviour {

	// Use this for initialization
	protected void Start(){
		renderer.material.SetTextureOffset("_MainTex", new Vector2(m_UVs[m_nUVIndex].x, m_UVs[m_nUVIndex].y));
        renderer.material.SetTextureScale("_MainTex", new Vector2(m_UVs[m_nUVIndex].width, m_UVs[m_nUVIndex].height));        
	}

    public Rect[] m_UVs;
    public int m_nUVIndex;
    public int m_nWidth;
    public int m_nHeight;

    public void UpdateIndex()
    {
        // An index at or past the array length leaves the current UVs unchanged.
        if (m_nUVIndex >= m_UVs.Length)
        {
            return;
        }

		renderer.material.SetTextureOffset("_MainTex", new Vector2(m_UVs[m_nUVIndex].x, m_UVs[m_nUVIndex].y));
        renderer.material.SetTextureScale("_MainTex", new Vector2(m_UVs[m_nUVIndex].width, m_UVs[m_nUVIndex].height));        
    }
}
