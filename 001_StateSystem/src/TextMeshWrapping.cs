/// <summary>
/// HOW TO USE THIS SCRIPT
/// At this point, it should have already been added to your "TextBubble" prefab in a textbubbles Database, but feel free
/// to use this script on whatever else you might want!
///
///  Note: setting the text does not trigger the script to recalculate the height of the textbox (unfortunately, this is a legacy component)
/// </summary>
using UnityEngine;

/// <summary>
/// Greedy word wrap for a TextMesh; m_CharPerLine is a soft limit and a word longer than it still
/// gets its own line.
/// </summary>
public class TextMeshWrapping : MonoBehaviour {

	
	private TextMesh m_TextObject;
	
	private string[] m_Words;
	private int m_nCharCount;
	public int		m_CharPerLine = 20;
	
	
	private string m_ResultString = string.Empty;

    // Use this for initialization
    void Start()
    {
        m_TextObject = GetComponent<TextMesh>();
        if (m_TextObject != null)
        {
            FormatString(m_TextObject.text);
        }

    }

    public void UpdateText(string _text)
    {
        if(m_TextObject != null )
        {
            m_TextObject.text = _text;
            FormatString(m_TextObject.text);
        }

    }		
	
	public void FormatString(string _text)
	{
		m_nCharCount = 0;
		// Splits on single spaces only, so double spaces give empty words that are still joined
		// with spaces.
		m_Words = _text.Split(" "[0]);
		
		m_ResultString = string.Empty;
		
		for (int i = 0; i < m_Words.Length; ++i )
		{
			string sWord = m_Words[i].Trim ();
			if( i == 0 )
			{
				// The first word is used untrimmed while its trimmed length is counted.
				m_ResultString = m_Words[0];
				// This method uses m_TextObject directly, so calling it before Start has run or
				// without a TextMesh throws.
				m_TextObject.text = m_ResultString;
				
				m_nCharCount = sWord.Length;
			}
			else if( i > 0 )
			{
				// Counts the joining space too; e.g. count 15 plus a space and a 5-letter word
				// gives 21, which starts a new line.
				if( m_nCharCount + 1 + sWord.Length <= m_CharPerLine )
				{
					m_ResultString += " " + sWord;
					m_nCharCount += sWord.Length + 1;
				}
				else
				{
					m_nCharCount = 0;
					m_ResultString += System.Environment.NewLine + sWord;
					m_nCharCount = sWord.Length;
				}
				
				m_TextObject.text = m_ResultString;
			}

		}
		
	}


}
