/*
 * Loads a '|'-separated translation table into a dictionary keyed by (keystring, language) and
 * answers lookups for the current language or for a given one. Initialize reads the header row
 * into the language list and each later row into ids, keystrings and translations. It then finds
 * the CrossPlatformTranslations component and loads per-keystring, per-language font settings from
 * a binary file into a second dictionary with the same key shape. WriteFontSettings and
 * ReadFontSettings share one binary layout. Both run only when that component reports font
 * settings as active, so Initialize must have run before WriteFontSettings is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

//The parser requires that the first row be a '|' separated list whose languages start at the third column
//The proceeding rows should start with the key id, then the keystring, followed by the translations, all separated by '|'
public class TranslatorManager
{
    /// <summary>
    /// Font settings for one keystring in one language; szTranslation is held in memory only,
    /// because the binary file does not store it.
    /// </summary>
    public struct tFontSettings
    {
        public string szTranslation;
        public string szFontname;
        public string szFontMaterialName;
        public int nFontSize;
        public bool bModified;
        public FontStyle fsFontStyle;
        public TextAlignment taAlignment;
    }

	/// <summary>
	/// Array copy of m_Languages built by InitLanguagesArray; it stays null until Initialize gets
	/// that far, so GetLanguages can return null and GetLanguage throws before then.
	/// </summary>
	private string[] m_languages;

    private CrossPlatformTranslations m_CrossPlatformTranslations;
    public CrossPlatformTranslations crossPlatformTranslations
    {
        get { return m_CrossPlatformTranslations; }
    }

    //Database stores TKey = basekey, language + TValue = translation
	protected Dictionary<KeyValuePair<string, string>, string> m_Database = new Dictionary<KeyValuePair<string, string>, string>();
    /// <summary>
    /// Uses the same (keystring, language) key as m_Database but holds font settings; only
    /// ReadFontSettings and UpdateDatabaseValue fill it.
    /// </summary>
    protected Dictionary<KeyValuePair<string, string>, tFontSettings> m_FontSettingsDatabase = new Dictionary<KeyValuePair<string, string>, tFontSettings>();
    /// <summary>
    /// Languages in header column order; a translation's column index minus two selects its
    /// language here.
    /// </summary>
    protected List<string> m_Languages = new List<string>();
	
    //Keystrings
	protected List<string> m_Keystrings = new List<string>();
	
	//Keystring id'ss
	protected List<int> m_KeystringIDs = new List<int>();
	
	//Current language
    private string m_szLanguage = string.Empty;
    /// <summary>
    /// WriteFontSettings and ReadFontSettings share this name; only the folder prefix differs
    /// between editor and player.
    /// </summary>
    private string m_szFontSettingsFileName = "/FontSettings.bin";
	
	public string[] GetLanguages()
	{
		return m_languages;
	}
	
	public string GetLanguage(int nIndex)
	{
		return m_languages[nIndex];
	}

    /// <summary>
    /// Searches the list rather than the array, so it works before InitLanguagesArray; an unknown
    /// language gives -1.
    /// </summary>
    public int GetLanguageIndex(string szLanguage)
    {
        return m_Languages.IndexOf(szLanguage);
    }

    /// <summary>
    /// Replaces any existing entry but carries over its szTranslation, so callers can change font
    /// fields without losing the stored text; a new pair stores the caller's szTranslation as
    /// given.
    /// </summary>
    public void UpdateDatabaseValue(string szFontSettingsKeystring, string szLanguage, tFontSettings newFS)
    {
        KeyValuePair<string, string> kvp = new KeyValuePair<string, string>(szFontSettingsKeystring, szLanguage);
        tFontSettings fs;
        if (m_FontSettingsDatabase.TryGetValue(kvp, out fs))
        {
            m_FontSettingsDatabase.Remove(kvp);
            newFS.szTranslation = fs.szTranslation;
            m_FontSettingsDatabase.Add(kvp, newFS);
        }
        else
        {
            m_FontSettingsDatabase.Add(kvp, newFS);
        }

    }

	private void InitLanguagesArray()
	{
		m_languages = m_Languages.ToArray();
	}

    /// <summary>
    /// Adds one entry per database entry, so a keystring with settings in two languages appears
    /// twice, and the count written to the file counts entries rather than distinct keystrings.
    /// </summary>
    private List<string> BuildFontSettingsKeyStringList()
    {
        List<string> keys = new List<string>();
        foreach (KeyValuePair<KeyValuePair<string, string>, tFontSettings> kvp in m_FontSettingsDatabase)
        {
            string szKey = kvp.Key.Key;
            keys.Add(szKey);
        }
        return keys;
    }

    public void WriteFontSettings()
    {

        if (m_CrossPlatformTranslations.GetTranslationFontSettingsActive())
        {
            // Writes under Deploy, which is the path ReadFontSettings uses in the editor.
            string szFont = Application.dataPath + "/Deploy/" + m_szFontSettingsFileName;
            // FileMode.Create truncates any existing file, so the file holds only what this call
            // writes.
            FileStream stream = File.Open(szFont, FileMode.Create);
            // Layout: int32 key count, int32 language count, then for each key a length-prefixed
            // string, and for each language the language string, int32 size, font name, material
            // name, int32 style, bool modified flag and int32 alignment; ReadFontSettings must
            // read in this same order.
            BinaryWriter writer = new BinaryWriter(stream);

            //build keystring list
            List<string> keys = BuildFontSettingsKeyStringList();

            //First write the number of keystrings
            writer.Write(keys.Count);

            //Write the number of languages
            writer.Write(m_Languages.Count);

            for (int nKeys = 0; nKeys < keys.Count; nKeys++)
            {
                //write keystring
                writer.Write(keys[nKeys]);

                // Every key is written with every language, so the reader can loop over the two
                // counts without any markers.
                for (int nLanguage = 0; nLanguage < m_Languages.Count; nLanguage++)
                {
                    //Write the language
                    writer.Write(m_Languages[nLanguage]);


                    KeyValuePair<string, string> kvpString = new KeyValuePair<string, string>(keys[nKeys], m_Languages[nLanguage]);

                    tFontSettings fs;
                    // TryGetValue leaves fs at its default when the pair is missing; the fields
                    // set below make the file hold the same defaults GetFontSettings returns.
                    if (!m_FontSettingsDatabase.TryGetValue(kvpString, out fs))
                    {
                        //create default font settings for this keystring
                        fs.nFontSize = 0;
                        fs.szFontname = "Arial";
                        fs.szFontMaterialName = "default";
                        fs.fsFontStyle = FontStyle.Normal;
                        fs.bModified = false;
                        fs.taAlignment = TextAlignment.Center;
                    }

                    writer.Write(fs.nFontSize);
                    writer.Write(fs.szFontname);
                    writer.Write(fs.szFontMaterialName);
                    writer.Write((int)fs.fsFontStyle);
                    writer.Write(fs.bModified);
                    writer.Write((int)fs.taAlignment);
                }

            }
            // Closing the writer also flushes and closes the stream.
            writer.Close();
        }
    }

    private void ReadFontSettings()
    {
        if (m_CrossPlatformTranslations.GetTranslationFontSettingsActive())
        {
            try
            {
                string szFont = string.Empty;
                // In the editor the file is read from Deploy, where WriteFontSettings puts it; a
                // built player reads it straight from the data folder.
                if (Application.isEditor)
                {
                    szFont = Application.dataPath + "/Deploy/" + m_szFontSettingsFileName;
                }
                else
                {
                    szFont = Application.dataPath + '/' + m_szFontSettingsFileName;
                }
                using FileStream stream = File.Open(szFont, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(stream);

                int nKeyStrings = 0;
                int nLanguages = 0;

                nKeyStrings = reader.ReadInt32();
                nLanguages = reader.ReadInt32();

                // These loops mirror WriteFontSettings; each record names its own language, so the
                // languages need not match m_Languages.
                for (int nKeyValue = 0; nKeyValue < nKeyStrings; nKeyValue++)
                {

                    string szKeyString = reader.ReadString();

                    for (int nLang = 0; nLang < nLanguages; nLang++)
                    {
                        string szLanguage = reader.ReadString();

                        KeyValuePair<string, string> kvpString = new KeyValuePair<string, string>(szKeyString, szLanguage);

                        tFontSettings fs;
                        // Removing the entry lets the Add below succeed for pairs already present;
                        // fs keeps the old szTranslation because the file has none, while a new
                        // pair gets null.
                        if (m_FontSettingsDatabase.TryGetValue(kvpString, out fs))
                        {
                            m_FontSettingsDatabase.Remove(kvpString);
                        }

                        fs.nFontSize = reader.ReadInt32();
                        fs.szFontname = reader.ReadString();
                        fs.szFontMaterialName = reader.ReadString();
                        // Style and alignment are stored as ints and decoded so that any stored
                        // value yields a valid enum member.
                        fs.fsFontStyle = DetermineMarkup(reader.ReadInt32());
                        fs.bModified = reader.ReadBoolean();
                        fs.taAlignment = DetermineAlignment(reader.ReadInt32());

                        m_FontSettingsDatabase.Add(kvpString, fs);
                    }
                }
                reader.Close();
            }
            catch (Exception e)
            {
                // A missing or truncated file ends up here; entries read before the failure stay
                // in the database.
                Debug.Log("Failed to load font configuration file (Probably wasn't created)");
            }
        }
    }

    /// <summary>
    /// Center and Left map to themselves; any other value, Right included, yields Right.
    /// </summary>
    private TextAlignment DetermineAlignment(int nAlignment)
    {
        if (nAlignment == (int)TextAlignment.Center)
            return TextAlignment.Center;
        else if (nAlignment == (int)TextAlignment.Left)
            return TextAlignment.Left;

        return TextAlignment.Right;
    }

    /// <summary>
    /// bResult tells found from not found; a missing pair returns defaults matching the
    /// WriteFontSettings fallback, which are logged but not added to the database.
    /// </summary>
    public tFontSettings GetFontSettings(string szKeystring, string szLanguage, out bool bResult)
    {
        KeyValuePair<string, string> kvpString = new KeyValuePair<string, string>(szKeystring, szLanguage);
        tFontSettings fs;
        if (m_FontSettingsDatabase.TryGetValue(kvpString, out fs))
        {
            bResult = true;
            return fs;
        }
        fs = new tFontSettings();
        fs.nFontSize = 0;
        fs.szFontname = "Arial";
        fs.szFontMaterialName = "default";
        fs.fsFontStyle = FontStyle.Normal;
        fs.taAlignment = TextAlignment.Center;
        fs.bModified = false;

        bResult = false;
        Debug.Log("new key  : " + szKeystring);

        return fs;
    }

    /// <summary>
    /// Normal, Bold and Italic map to themselves; any other int yields BoldAndItalic.
    /// </summary>
    private FontStyle DetermineMarkup(int nMarkup)
    {
        if (nMarkup == (int)FontStyle.Normal)
            return FontStyle.Normal;
        else if (nMarkup == (int)FontStyle.Bold)
            return FontStyle.Bold;
        else if (nMarkup == (int)FontStyle.Italic)
            return FontStyle.Italic;

        //default
        return FontStyle.BoldAndItalic;
    }

    /***************************************************************
	 * Initialize()
	 * Purpose:
	 *  This will initialize the database with a file which
	 *  contains key strings and corresponding translations
	 *  return result is true if successful false if not
	 * Params:
	 *  string szFile - Name of the file with all the keys/translations
     *  szLanguage - The current language that the user has selected
	 * 
	 ***************************************************************/
    public virtual bool Initialize(string szFile, string szLanguage)
    {
        // Any failure here is logged and makes the method return false, keeping whatever was
        // parsed so far; examples are an empty file, a non-numeric id, more translation columns
        // than languages, or a repeated (keystring, language) pair.
        try
        {
            using StreamReader reader = new StreamReader(szFile);

            ParseLanguages(m_Languages, reader);

            //Parse the rest of the key strings
            while (!reader.EndOfStream)
            {
                // Each call reads one line, starting after the header line that ParseLanguages
                // read.
                ParseKeyString(m_Languages, reader);
            }

            m_szLanguage = szLanguage;

            InitLanguagesArray();

            // Must come before ReadFontSettings, which queries this component; it throws if no
            // GameObject named CrossPlatformUtils exists.
            m_CrossPlatformTranslations = GameObject.Find("CrossPlatformUtils").GetComponent<CrossPlatformTranslations>();

            //Read in the font settings database
            ReadFontSettings();
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            return false;
        }

        Debug.Log("Initializing the translation manager");
        return true;
    }

    public virtual bool Initialize(TextAsset szFile, string szLanguage)
    {
        try
        {
            // Parses the TextAsset's text from memory, with no file path involved.
            StringReader reader = new StringReader(szFile.text);

            // The header is read first; the StringReader overload of ParseKeyString then loops to
            // the end by itself, so it is called only once.
            ParseLanguages(m_Languages, reader);

            //Parse the rest of the key strings
            ParseKeyString(m_Languages, reader);

            m_szLanguage = szLanguage;

            // Set before ReadFontSettings, which depends on it.
            m_CrossPlatformTranslations = GameObject.Find("CrossPlatformUtils").GetComponent<CrossPlatformTranslations>();

            InitLanguagesArray();

            //Read in the font settings database
            ReadFontSettings();
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            return false;
        }

        Debug.Log("Initializing the translation manager");
        return true;
    }
	/***************************************************************
	 * Property: CurrentLanguage
	 * Purpose:
	 *  Get / Set the current language that the game is in
	 * 
	 ***************************************************************/
	public string CurrentLanguage
	{
		set
		{
			try
			{
				// Accepts only languages from the header; any other value throws an exception that
				// is caught at once and printed, leaving the current language unchanged.
				if (m_Languages.Contains(value))
                {
					m_szLanguage = value;
                }
				else
                {
					throw new Exception("Exception: Attempting to set an invalid language.\n");
                }
			}
			catch (Exception e)
			{
				Console.Write(e.ToString());
			}
		}
		
		get
		{
			return m_szLanguage;
		}
	}
	/***************************************************************
	 * GetTranslation()
	 * Purpose:
	 *  Returns the translated string for the language which 
	 *  has been set.
	 **************************************************************/	
	public string GetTranslation(string szKeyString)
	{
		// Returns an empty string for an unknown keystring and for a language column that its row
		// lacked.
		KeyValuePair<string, string> kvpString = 
			new KeyValuePair<string,string>(szKeyString, m_szLanguage);
		
		//Make sure the string is in the dictionary
		if (m_Database.ContainsKey(kvpString))
			return m_Database[kvpString];		
	
		return string.Empty;
	}
	
	public string GetTranslation(string szKeyString, string szLanguage)
	{
		KeyValuePair<string, string> kvpString = 
			new KeyValuePair<string,string>(szKeyString, szLanguage);
		
		//Make sure the string is in the dictionary
		if (m_Database.ContainsKey(kvpString))
			return m_Database[kvpString];		
	
		return string.Empty;
	}

    public string GetTranslationOfLanguage(string szKeyString, string szLanguage)
    {
        KeyValuePair<string, string> kvpString =
            new KeyValuePair<string, string>(szKeyString, szLanguage);
        string translation;
        // Gives the same result as the two-argument GetTranslation, using a single lookup.
        if (m_Database.TryGetValue(kvpString, out translation))
        {
            return translation;
        }
        return string.Empty;
    }

	/// <summary>
	/// Lists the font settings database, not m_Database; within this class only UpdateDatabaseValue
	/// supplies szTranslation.
	/// </summary>
	public override string ToString ()
	{
		string szResult = string.Empty;
		foreach (KeyValuePair<KeyValuePair<string, string>, tFontSettings> pair in m_FontSettingsDatabase)
        {
            szResult += pair.Key.Key + ", " + pair.Key.Value + ", " + pair.Value.szTranslation + "\n";   
        }

        return szResult;
	}

    public string ToString_ValidOnly()
    {
        string szResult = string.Empty;
        foreach (KeyValuePair<KeyValuePair<string, string>, tFontSettings> pair in m_FontSettingsDatabase)
        {
            tFontSettings fs = pair.Value;

            // A null translation, as ReadFontSettings leaves for new pairs, is not equal to
            // string.Empty, so such entries are listed.
            if (fs.szTranslation != string.Empty)
            {
                szResult += pair.Key.Key + ", " + pair.Key.Value + ", " + pair.Value.szTranslation + "\n";
            }
        }

        return szResult;
    }

	private void ParseLanguages(List<string> languages, StreamReader reader)
	{
		string szLine = reader.ReadLine();
	
		// Example: "id|key|English|French" skips columns 0 and 1 and adds English, then French.
		string[] temp = szLine.Split('|');
		
		int nParse = 0; 
		
		foreach (string szValue in temp)
		{
			switch (nParse)
			{
				case 0:
					//Do nothing
					break;
				case 1:
					break;
				default:
					//We add new language to the list
					languages.Add(szValue);
					break;
			}
			++nParse;
		}
	}

    /// <summary>
    /// Parses the header the same way as the StreamReader overload, for text taken from a
    /// TextAsset.
    /// </summary>
    private void ParseLanguages(List<string> languages, StringReader reader)
    {
        string szLine = reader.ReadLine();

        string[] temp = szLine.Split('|');

        int nParse = 0;

        foreach (string szValue in temp)
        {
            switch (nParse)
            {
                case 0:
                    //Do nothing
                    break;
                case 1:
                    break;
                default:
                    //We add new language to the list
                    languages.Add(szValue);
                    break;
            }
            ++nParse;
        }
    }
	
	/// <summary>
	/// Parses one row; with languages [English, French], "5|HELLO|Hello|Bonjour" adds id 5,
	/// keystring HELLO, (HELLO, English) mapped to Hello and (HELLO, French) mapped to Bonjour.
	/// </summary>
	private void ParseKeyString(List<string> languages, StreamReader reader)
	{
		string szLine = reader.ReadLine();
		
		string[] temp = szLine.Split('|');
		
        int nParse = 0;
		
		string szKey = string.Empty;
		
		foreach (string szValue in temp)
		{
			switch (nParse)
			{
				case 0:
					//Key id
					m_KeystringIDs.Add(System.Convert.ToInt32(szValue));
					break;
				case 1:
					//Key string
					szKey = szValue;
					m_Keystrings.Add(szKey);
					break;
				default:
					//Translation lang
					m_Database.Add(new KeyValuePair<string,string>(szKey, languages[nParse-2]), szValue);
					break;
			}
			
			++nParse;
		}	
	}

    /// <summary>
    /// Unlike the StreamReader overload, this one reads every row until ReadLine returns null.
    /// </summary>
    private void ParseKeyString(List<string> languages, StringReader reader)
    {
        bool bIsStillLooping = true;
        while (bIsStillLooping)
        {
            string szLine = reader.ReadLine();
            if (szLine == null)
            {
                bIsStillLooping = false;
                break;
            }

            string[] temp = szLine.Split('|');

            int nParse = 0;

            string szKey = string.Empty;

            foreach (string szValue in temp)
            {
                switch (nParse)
                {
                    case 0:
                        //Key id
                        m_KeystringIDs.Add(System.Convert.ToInt32(szValue));
                        break;
                    case 1:
                        //Key string
                        szKey = szValue;
                        m_Keystrings.Add(szKey);
                        break;
                    default:
                        //Translation lang
                        m_Database.Add(new KeyValuePair<string, string>(szKey, languages[nParse - 2]), szValue);
                        break;
                }

                ++nParse;
            }
        }
    }
}
