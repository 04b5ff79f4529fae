using UnityEngine;
using System;

/// <summary>
/// Rebuilds the GUIText with line breaks so no line passes CharPerLine characters where words
/// allow.
/// </summary>
public class GuiTextWrapping : MonoBehaviour
{
	//this is a wrapper to take care of 
	//long strings and breaking it into several lines
	//this is basically a waraper that will format the
	//string a little better 
	
	//assign the gui text object in the correct order of height
    public GUIText textObject;

    private int charCount = 0;
    /// <summary>
    /// Counts characters per line, the first word and one space per later word included.
    /// </summary>
    public int CharPerLine = 20;
    string[] words = new string[36];
    string result = string.Empty;

    // Use this for initialization
    void Start()
    {
        FormatString(textObject.text);
    }

    public void UpdateText(string text)
    {
        textObject.text = text;
        FormatString(textObject.text);
    }

    public void FormatString(string text)
    {
        charCount = 0;
        // Splits on single spaces only; repeated spaces give empty words that still add one to the
        // count.
        words = text.Split(" "[0]);
        result = string.Empty;
        for (int i = 0; i < words.Length; i++)
        {
            string tmpString = words[i].Trim();
            if (i == 0)
            {
                result = words[0];
                charCount = tmpString.Length;
                textObject.text = result;
            }
            if (i > 0)
            {
                charCount += tmpString.Length + 1; //account also for space
                if (charCount <= CharPerLine)
                {
                    result = result + " " + tmpString;
                }
                else
                {
                    // Starts the new line's count with the word that caused the break and the
                    // space before it.
                    charCount = tmpString.Length + 1;
                    // Each wrapped line begins with a space after the newline.
                    result = result + "\n " + tmpString;
                }
                textObject.text = result; 
            }
        }
    }
}
