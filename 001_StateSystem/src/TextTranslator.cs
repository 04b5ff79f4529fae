/*
 * Translates the text of a TextMesh or GUIText on the same object and applies per-language font
 * settings to it. Start takes the component's text as the key, fetches the TranslatorManager from
 * the "CrossPlatformUtils" object, captures the component's own font values as defaults, then
 * translates and wraps the text. When font settings are active, Start either applies the stored
 * settings for that key and language or writes the component's current values back to the
 * database. SetTranslation later replaces the text from a key plus "%s" arguments, running Start
 * first if it has not run. m_FS carries the font values and the last shown text between these
 * calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TextTranslator : MonoBehaviour {
    /// <summary>
    /// Index into the manager's language list; InitFontSettings sets it to the current language,
    /// and font lookups and database writes use it.
    /// </summary>
    private int m_nLanguagePopupIndex;
    private bool m_bUseFontConfigurationLanguage;  

    private TranslatorManager m_TranslatorManager;
    /// <summary>
    /// Set once SetTranslation has shown a non-empty translation; TranslateText then returns early,
    /// so the shown text is not taken as a key again.
    /// </summary>
    private bool bSetTranslation;
    public bool WrapText = true;
    /// <summary>
    /// Key for the font settings database; when left empty, Start fills it with the component's
    /// text before translation, so it holds the original key string.
    /// </summary>
    public string m_szFontSettingKeyString = string.Empty;
    private bool m_bHasBeenStarted;
    /// <summary>
    /// Key last translated, taken from the component text in TranslateText or from the argument of
    /// SetTranslation.
    /// </summary>
    private string m_szKeyString = string.Empty;
    /// <summary>
    /// Current font values plus the last shown text (szTranslation), which the getters read and
    /// UpdateDatabaseValue stores.
    /// </summary>
    private TranslatorManager.tFontSettings m_FS = new TranslatorManager.tFontSettings();
    /// <summary>
    /// Font values read from the component by GatherDefaultSettings, used whenever no modified
    /// settings are stored for the key and language.
    /// </summary>
    private TranslatorManager.tFontSettings m_defaultFontSettings = new TranslatorManager.tFontSettings();
    /// <summary>
    /// False when the font name contains '_'; ApplySettingsToTextObject then writes only alignment,
    /// not size or style.
    /// </summary>
    private bool m_bDynamicUsable = true;

    /// <summary>
    /// m_Words, m_ResultString and m_nCharCount are working state for WordWrap and are reset at the
    /// start of each call.
    /// </summary>
    private string[] m_Words;
    /// <summary>
    /// Line limit in characters for WordWrap, counting the single spaces between words.
    /// </summary>
    public int NumCharPerLine = 80;
    private string m_ResultString = string.Empty;
    private int m_nCharCount = 0;
    public int LanguagePopupIndex {
        get { return m_nLanguagePopupIndex; }
        set { m_nLanguagePopupIndex = value; }
    }
    public bool UseFontConfigurationLanguage {
        get { return m_bUseFontConfigurationLanguage; }
        set { m_bUseFontConfigurationLanguage = value; }
    }

    public string GetKeyString()    {
        return m_szKeyString;
    }

    public string GetTranslation(){
        return m_FS.szTranslation;
    }

    public FontStyle GetMarkup() {
        return m_FS.fsFontStyle;
    }
    public TextAlignment GetAlignment() {
        return m_FS.taAlignment;
    }
    public int GetFontSize() {
        return m_FS.nFontSize;
    }
    public string GetFontName() {
        return m_FS.szFontname;
    }
    public string GetFontMaterialName() {
        return m_FS.szFontMaterialName;
    }
    public TranslatorManager GetTranslatorManager() {
        return m_TranslatorManager;
    }
    public void SetFontModified() {
        m_FS.bModified = true;
    }
    public void SetFontSize(int nFontSize) {
        m_FS.nFontSize = nFontSize;
    }
    /// <summary>
    /// Runs only once; SetTranslation may call it before Unity does, and the flag keeps the later
    /// call from translating again.
    /// </summary>
    public void Start() {
        if (m_bHasBeenStarted) {return;}
        m_bHasBeenStarted = true;
        // An empty key is taken from the component here, before TranslateText replaces that text
        // with its translation.
        if (m_szFontSettingKeyString == string.Empty) {
            if(GetComponent<TextMesh>()) {
                m_szFontSettingKeyString = GetComponent<TextMesh>().text;
            }else if (GetComponent<GUIText>()) {
                m_szFontSettingKeyString = GetComponent<GUIText>().text;
            }else {
                Debug.LogError("Text Translator on an object with no Text Mesh or GUI Text");
            }
        }
        GameObject go = GameObject.Find("CrossPlatformUtils");
        // Without the utility object, Start returns with no manager, no defaults and no
        // translation, and logs nothing.
        if (go==null) {return;}
        m_TranslatorManager = go.GetComponent<CrossPlatformTranslations>().Translator; 
        if (m_TranslatorManager == null) {
            if(Application.isPlaying) {
                Debug.LogError("We couldn't get the Translator from CrossPlatformUtils. Try moving CrossPlatformUtils into your loading scene");
            }
            return;
        }        
        
        // Order matters: defaults must be read from the component before TranslateText and
        // UseFontSettings change it, and the language index must be set before the lookup below.
        InitFontSettings();
        TranslateText();
       
        
        if (m_TranslatorManager.crossPlatformTranslations.GetTranslationFontSettingsActive()) {
                bool bFound = true;
                TranslatorManager.tFontSettings bufFS = m_TranslatorManager.GetFontSettings(m_szFontSettingKeyString, m_TranslatorManager.GetLanguage(m_nLanguagePopupIndex), out bFound);
                // Stored, modified settings are applied with fonts loaded; otherwise m_FS is reset
                // to the defaults and the component's live values are written back, seeding the
                // database for this key and language.
                if (bFound && bufFS.bModified) {                    
                    UseFontSettings(true,true);
                }else {
                    UseDefaultSettings();
                    UpdateDatabaseValue();
                }
            }
        }

    /// <summary>
    /// Reads from the TextMesh when present, else from the GUIText; for a TextMesh the material
    /// comes from its MeshRenderer.
    /// </summary>
    protected void GatherDefaultSettings() {
        if (GetComponent<TextMesh>()) {
            m_defaultFontSettings.szFontname = GetComponent<TextMesh>().font.name;
            m_defaultFontSettings.nFontSize = GetComponent<TextMesh>().fontSize;
            m_defaultFontSettings.fsFontStyle = GetComponent<TextMesh>().fontStyle;
            m_defaultFontSettings.szFontMaterialName = GetComponent<MeshRenderer>().material.name;
            m_defaultFontSettings.taAlignment = GetComponent<TextMesh>().alignment;
        }else {
            m_defaultFontSettings.szFontname = GetComponent<GUIText>().font.name;
            m_defaultFontSettings.nFontSize = GetComponent<GUIText>().fontSize;
            m_defaultFontSettings.fsFontStyle = GetComponent<GUIText>().fontStyle;
            m_defaultFontSettings.szFontMaterialName = GetComponent<GUIText>().material.name;
            m_defaultFontSettings.taAlignment = GetComponent<GUIText>().alignment;
        }
        // A material name containing "font material" is stored as "default", the name
        // LoadFontsHelper takes to mean the font's own material.
        if (m_defaultFontSettings.szFontMaterialName.Contains("font material")) {
            m_defaultFontSettings.szFontMaterialName = "default";
        }
        m_defaultFontSettings.bModified = false;
        // A font name such as "Arial_hi" marks a font whose size and style are not written
        // afterwards.
        if (m_defaultFontSettings.szFontname.Contains("_")) {
            m_bDynamicUsable = false;
        }
        //remove (instance) from material
        if (m_defaultFontSettings.szFontMaterialName.Contains(" (Instance)")) {
            // Unity names an instanced material "Name (Instance)"; cutting at the suffix leaves
            // "Name", the form stored and later loaded from Resources.
            m_defaultFontSettings.szFontMaterialName = m_defaultFontSettings.szFontMaterialName.Remove(m_defaultFontSettings.szFontMaterialName.IndexOf(" (Instance)"));
        }

    }
    /// <summary>
    /// Both blocks run if both components exist. Fonts load first because LoadFontsHelper resets
    /// m_bDynamicUsable from the new font name, and that flag decides whether size and style are
    /// written.
    /// </summary>
    protected void ApplySettingsToTextObject(TranslatorManager.tFontSettings FS, bool bLoadFonts) {
        TextMesh TM = GetComponent<TextMesh>(); 
        if (TM) {
            if (bLoadFonts) {LoadFontsHelper(FS);}
            if (m_bDynamicUsable) {            
                TM.fontSize = FS.nFontSize;
                TM.fontStyle = FS.fsFontStyle;
            }
            TM.alignment = FS.taAlignment;
        }
        GUIText GT = GetComponent<GUIText>();
        if (GT) {
            if (bLoadFonts) {LoadFontsHelper(FS);}
            if (m_bDynamicUsable) {
                GT.fontSize = FS.nFontSize;
                GT.fontStyle = FS.fsFontStyle;
            }
            GT.alignment = FS.taAlignment;
        }
              

    }
    /// <summary>
    /// Loads the font and material from Resources under "Fonts/&lt;folder&gt;/", where the folder
    /// is the font name up to its first '_'. Example: "Arial_med" gives folder "Arial" and path
    /// "Fonts/Arial/Arial_med"; "Arial" gives "Fonts/Arial/Arial". When a TextMesh is present, only
    /// it is changed; otherwise the GUIText is.
    /// </summary>
    protected void LoadFontsHelper(TranslatorManager.tFontSettings FS) {
        if (GetComponent<TextMesh>()) {
            //Remove any post low/med/hi designation so it creates a legal folder
            int i = FS.szFontname.IndexOf('_');
            string szFolderName = FS.szFontname;
            // A plain font takes size and style again, whatever font came before it.
            m_bDynamicUsable = true;
            if (i >= 0 && FS.szFontname.Length > 0){
                szFolderName = FS.szFontname.Substring(0, i);
                m_bDynamicUsable = false;
            }

            GetComponent<TextMesh>().font = Resources.Load("Fonts/" + szFolderName + '/' + FS.szFontname) as Font;
            // "default" uses the material that comes with the loaded font; the old alpha is
            // carried over so a faded text stays faded after the swap.
            if (FS.szFontMaterialName == "default") {
                float fAlpha = GetComponent<MeshRenderer>().material.color.a;
                GetComponent<MeshRenderer>().material = GetComponent<TextMesh>().font.material;
                Color c = GetComponent<MeshRenderer>().material.color;
                c.a = fAlpha;
                GetComponent<MeshRenderer>().material.color = c;
            }else {
                float fAlpha = GetComponent<MeshRenderer>().material.color.a;
                // Other names are first looked for directly in the font folder.
                GetComponent<MeshRenderer>().material = Resources.Load("Fonts/" + szFolderName + '/' + FS.szFontMaterialName) as Material;
                Color c = GetComponent<MeshRenderer>().material.color;
                c.a = fAlpha;
                GetComponent<MeshRenderer>().material.color = c;

                //Set the Current Font to use, based on the desired material
                //with Instance off the material name
                string MatName = GetComponent<MeshRenderer>().material.name;
                if (MatName.Contains(" (Instance)")) {
                    int iSpaceChar = MatName.IndexOf(' ');
                    MatName = MatName.Remove(iSpaceChar);
                }
                //dual tag
                if (MatName != FS.szFontMaterialName) {
                    int iUnderlineChar = FS.szFontMaterialName.IndexOf('_');
                    string szInnerFolderName = FS.szFontMaterialName.Substring(iUnderlineChar+1,FS.szFontMaterialName.Length-(iUnderlineChar+1));
                    fAlpha = GetComponent<MeshRenderer>().material.color.a;
                    GetComponent<MeshRenderer>().material = Resources.Load("Fonts/" + szFolderName + '/' + szInnerFolderName + '/' + FS.szFontMaterialName) as Material;
                    c = GetComponent<MeshRenderer>().material.color;
                    c.a = fAlpha;
                    GetComponent<MeshRenderer>().material.color = c;
                }
            }
        }else {
            //Remove any post low/med/hi designation so it creates a legal folder
            int i = FS.szFontname.IndexOf('_');
            string szFolderName = FS.szFontname;
            m_bDynamicUsable = true;
            if (i >= 0 && FS.szFontname.Length > 0){
                szFolderName = FS.szFontname.Substring(0, i);
                m_bDynamicUsable = false;
            }

            // Same steps as the TextMesh branch, using the GUIText's own material in place of a
            // MeshRenderer.
            GetComponent<GUIText>().font = Resources.Load("Fonts/" + szFolderName + '/' + FS.szFontname) as Font;
            if (FS.szFontMaterialName == "default") {
                float fAlpha = GetComponent<GUIText>().material.color.a;
                GetComponent<GUIText>().material = GetComponent<GUIText>().font.material;
                Color c = GetComponent<GUIText>().material.color;
                c.a = fAlpha;
                GetComponent<GUIText>().material.color = c;
            }else {
                float fAlpha = GetComponent<GUIText>().material.color.a;
                GetComponent<GUIText>().material = Resources.Load("Fonts/" + szFolderName + '/' + FS.szFontMaterialName) as Material;
                Color c = GetComponent<GUIText>().material.color;
                c.a = fAlpha;
                GetComponent<GUIText>().material.color = c;

                //Set the Current Font to use, based on the desired material
                //with Instance off the material name
                string MatName = GetComponent<GUIText>().material.name;
                if (MatName.Contains(" (Instance)")) {
                    int iSpaceChar = MatName.IndexOf(' ');
                    MatName = MatName.Remove(iSpaceChar);
                }
                //dual tag
                if (MatName != FS.szFontMaterialName) {
                    int iUnderlineChar = FS.szFontMaterialName.IndexOf('_');
                    string szInnerFolderName = FS.szFontMaterialName.Substring(iUnderlineChar+1,FS.szFontMaterialName.Length-(iUnderlineChar+1));
                    fAlpha = GetComponent<GUIText>().material.color.a;
                    GetComponent<GUIText>().material = Resources.Load("Fonts/" + szFolderName + '/' + szInnerFolderName + '/' + FS.szFontMaterialName) as Material;
                    c = GetComponent<GUIText>().material.color;
                    c.a = fAlpha;
                    GetComponent<GUIText>().material.color = c;
                }
            }
        }
    }
        
    /// <summary>
    /// Looks up settings for the font key in the manager's current language, or in the popup index
    /// language when the flag is false. Modified settings are applied as stored; otherwise m_FS and
    /// the component go back to the defaults and those values are written to the database. Fonts
    /// are reloaded only when bLoadFonts is true.
    /// </summary>
    public void UseFontSettings(bool bUseTranslationManagerLanguage = true, bool bLoadFonts = false) {
        if (m_TranslatorManager == null) return;
        string szGameLanguage;

        if (bUseTranslationManagerLanguage) {
            szGameLanguage = m_TranslatorManager.CurrentLanguage;
        }else {
            szGameLanguage = m_TranslatorManager.GetLanguage(m_nLanguagePopupIndex);
        }
        bool b;
        TranslatorManager.tFontSettings newFS = m_TranslatorManager.GetFontSettings(m_szFontSettingKeyString, szGameLanguage, out b);
        
        // Whether an entry exists is judged only by bModified here.
        if (newFS.bModified) {
            ApplySettingsToTextObject(newFS, bLoadFonts);
        }else {
            UseDefaultSettings();
            ApplySettingsToTextObject(m_defaultFontSettings, bLoadFonts);
            UpdateDatabaseValue();
        }
    }

    /// <summary>
    /// Copies each font field but leaves m_FS.szTranslation, so the shown text survives; the
    /// component itself is not touched.
    /// </summary>
    public void SetFontSettings(TranslatorManager.tFontSettings FS) {

        m_FS.nFontSize = FS.nFontSize;
        m_FS.szFontname = FS.szFontname;
        m_FS.szFontMaterialName = FS.szFontMaterialName;
        m_FS.fsFontStyle = FS.fsFontStyle;
        m_FS.bModified = FS.bModified;
        m_FS.taAlignment = FS.taAlignment;
    }

    /// <summary>
    /// Needs m_TranslatorManager already set, as Start does; it also captures the defaults, so it
    /// must run before anything changes the component's font.
    /// </summary>
    public void InitFontSettings() {
        m_nLanguagePopupIndex = m_TranslatorManager.GetLanguageIndex(m_TranslatorManager.CurrentLanguage);
        GatherDefaultSettings();
    }
    /// <summary>
    /// Resets m_FS to the captured defaults with bModified false, keeping szTranslation; the
    /// component is not changed here.
    /// </summary>
    public void UseDefaultSettings() {
            m_FS.szFontname = m_defaultFontSettings.szFontname;
            m_FS.szFontMaterialName = m_defaultFontSettings.szFontMaterialName;
            m_FS.nFontSize = m_defaultFontSettings.nFontSize;
            m_FS.fsFontStyle = m_defaultFontSettings.fsFontStyle;
            m_FS.bModified = false;
            m_FS.taAlignment = m_defaultFontSettings.taAlignment;
    }

    /// <summary>
    /// Reads the component's live font values into m_FS rather than the defaults, normalizes the
    /// material name as GatherDefaultSettings does, and stores m_FS under the font key and the
    /// popup index language.
    /// </summary>
    public void UpdateDatabaseValue() {
        if (GetComponent<TextMesh>() != null) {
            m_FS.szFontname = GetComponent<TextMesh>().font.name;
            m_FS.fsFontStyle = GetComponent<TextMesh>().fontStyle;
            m_FS.nFontSize = GetComponent<TextMesh>().fontSize;
            m_FS.taAlignment = GetComponent<TextMesh>().alignment;
            m_FS.szFontMaterialName = GetComponent<MeshRenderer>().material.name;
        }else {
            m_FS.szFontname = GetComponent<GUIText>().font.name;
            m_FS.fsFontStyle = GetComponent<GUIText>().fontStyle;
            m_FS.nFontSize = GetComponent<GUIText>().fontSize;
            m_FS.taAlignment = GetComponent<GUIText>().alignment;
            m_FS.szFontMaterialName = GetComponent<GUIText>().material.name;

        }

        //Remove (Instance) from material name;
        if (m_FS.szFontMaterialName.Contains("font material")) {
            m_FS.szFontMaterialName = "default";
        }
        if (m_FS.szFontMaterialName.Contains(" (Instance)")) {
            m_FS.szFontMaterialName = m_FS.szFontMaterialName.Remove(m_FS.szFontMaterialName.IndexOf(" (Instance)"));
        }

        m_TranslatorManager.UpdateDatabaseValue(m_szFontSettingKeyString, m_TranslatorManager.GetLanguage(m_nLanguagePopupIndex), m_FS);
    }

    /// <summary>
    /// Takes the component's text as the key and replaces it with the manager's translation. An
    /// empty text returns at once; an empty translation leaves the key text shown and logs a
    /// warning.
    /// </summary>
    protected void TranslateText()  {
        if (m_TranslatorManager == null) {
            m_TranslatorManager = GameObject.Find("CrossPlatformUtils").GetComponent<CrossPlatformTranslations>().Translator; 
            if (m_TranslatorManager == null) {
                Debug.LogError("We couldn't get the Translator from CrossPlatformUtils. Try moving CrossPlatformUtils into your loading scene");
                return;
            }
        }
        if (bSetTranslation) {return;}        
        if (gameObject.GetComponent<TextMesh>() != null) {
            if (gameObject.GetComponent<TextMesh>().text == String.Empty) {return;}
            m_szKeyString = gameObject.GetComponent<TextMesh>().text;

            string s = m_TranslatorManager.GetTranslation(gameObject.GetComponent<TextMesh>().text);
            if (s == string.Empty) {
                Debug.LogWarning(gameObject.name + " Has no translation for this keystring: " + gameObject.GetComponent<TextMesh>().text);
            }else {
                gameObject.GetComponent<TextMesh>().text = s; //Set the translation

                //Wrap the text
                if (WrapText) { 
                    // WordWrap writes the wrapped text to the component itself, so the next line
                    // reads it back before PrepTranslation.
                    WordWrap(gameObject.GetComponent<TextMesh>().text); 
                    gameObject.GetComponent<TextMesh>().text = PrepTranslation(gameObject.GetComponent<TextMesh>().text);
                }else {
                    // Without wrapping, each two-character sequence of backslash and n becomes a
                    // real line break; WordWrap handles those sequences itself.
                    gameObject.GetComponent<TextMesh>().text = PrepTranslation(gameObject.GetComponent<TextMesh>().text).Replace("\\n", Environment.NewLine);
                }
                // Keeps the final shown text for GetTranslation.
                m_FS.szTranslation = gameObject.GetComponent<TextMesh>().text;
            }
        }else if (gameObject.guiText != null) {
            if (gameObject.guiText.text == String.Empty) {return;}
            m_szKeyString = gameObject.guiText.text;
            string s = m_TranslatorManager.GetTranslation(gameObject.guiText.text);
            if (s == string.Empty) {
                Debug.LogWarning(gameObject.name + " Has no translation for this keystring: " + gameObject.guiText.text);
            }else {
                gameObject.guiText.text = s; //Set the translation
                
                //Wrap the text
                if (WrapText) {
                    WordWrap(gameObject.guiText.text);
                    gameObject.guiText.text = PrepTranslation(gameObject.guiText.text);
                }else {
                    gameObject.guiText.text = PrepTranslation(gameObject.guiText.text).Replace("\\n", Environment.NewLine);
                }
                m_FS.szTranslation = gameObject.GetComponent<GUIText>().text;
            }
        }else {
            Debug.LogWarning("Your object didn't have a TextMesh or a GUIText..What are you trying to translate?");
        }
    }
    /// <summary>
    /// Shows the translation of sKeystring with each argument put into the next "%s". Start runs
    /// first when needed, so the component's own text is translated once before this overwrites it.
    /// </summary>
    public void SetTranslation(string sKeystring, params object[] args) {
        if (!m_bHasBeenStarted) {Start();}

        if (m_TranslatorManager == null) {
            m_TranslatorManager = GameObject.Find("CrossPlatformUtils").GetComponent<CrossPlatformTranslations>().Translator; 
            if (m_TranslatorManager == null) {
                Debug.LogError("We couldn't get the Translator from CrossPlatformUtils. Try moving CrossPlatformUtils into your loading scene");
                return;
            }
        }
        m_szKeyString = sKeystring;
        string szTranslation;
        if (!m_TranslatorManager.crossPlatformTranslations.GetTranslationFontSettingsActive()) {
            szTranslation = m_TranslatorManager.GetTranslation(sKeystring);
        }else {
            // With font settings active, the text lookup uses the popup index language, and the
            // font settings for the current language are applied with fonts reloaded.
            szTranslation = m_TranslatorManager.GetTranslation(sKeystring,m_TranslatorManager.GetLanguage(m_nLanguagePopupIndex));
            UseFontSettings(true, true);
        }

        // Each argument fills the first "%s" still left; arguments beyond the tags change nothing
        // and tags beyond the arguments stay. Example: "Score %s of %s" with 5 and 10 becomes
        // "Score 5 of %s", then "Score 5 of 10". Non-string arguments go through ToString.
        foreach(object item in args) {
            string arg = item as string;
            if(arg == null) {
                arg = item.ToString();
            } 
            if (szTranslation.Contains("%s")) {
                //We found a tag
                int i = szTranslation.IndexOf("%s") + 2;
                string szString = szTranslation.Substring(0,i);
                szString = szString.Replace("%s",arg);
                szTranslation = szTranslation.Remove(0,i);
                szTranslation = szString + szTranslation;                
            }
        }
        //Set the translation
        if (gameObject.GetComponent<TextMesh>() != null) {
            if (szTranslation == string.Empty) {
                Debug.LogWarning(gameObject.name + " Has no translation for this keystring: " + sKeystring);
            }else {
                // Set only on a non-empty result, so a failed lookup leaves TranslateText free to
                // run.
                bSetTranslation = true;
                gameObject.GetComponent<TextMesh>().text = szTranslation; //Set the translation
                
                //Wrap the text
                if (WrapText) { 
                    WordWrap(gameObject.GetComponent<TextMesh>().text); 
                    gameObject.GetComponent<TextMesh>().text = PrepTranslation(gameObject.GetComponent<TextMesh>().text);
                }else {
                    gameObject.GetComponent<TextMesh>().text = PrepTranslation(gameObject.GetComponent<TextMesh>().text).Replace("\\n", Environment.NewLine);
                }

                m_FS.szTranslation = gameObject.GetComponent<TextMesh>().text;
            }
        }else if (gameObject.guiText != null) {
            if (szTranslation == string.Empty) {
                Debug.LogWarning(gameObject.name + " Has no translation for this keystring: " + sKeystring);
            }else {
                bSetTranslation = true;
                gameObject.guiText.text = szTranslation; //Set the translation

                //Wrap the text
                if (WrapText) {
                    WordWrap(gameObject.guiText.text);
                    gameObject.guiText.text = PrepTranslation(gameObject.guiText.text);
                }else {
                    gameObject.guiText.text = PrepTranslation(gameObject.guiText.text).Replace("\\n", Environment.NewLine);
                }
                m_FS.szTranslation = gameObject.GetComponent<GUIText>().text;
            }
        }
    }
	
	/// <summary>
	/// Reshapes the text only when the manager's current language is exactly "ARABIC"; callers run
	/// it after wrapping, so lines are measured on the text before reshaping.
	/// </summary>
	string PrepTranslation(string _str)	{
		if("ARABIC" == m_TranslatorManager.CurrentLanguage) {
			_str = UnityArabicSupport.ArabicFixer.Fix(_str);
		}
		return _str;
	}
	
    /// <summary>
    /// Greedy wrap: words split on spaces are trimmed and added to the current line while its
    /// length plus one joining space stays within NumCharPerLine; a word that does not fit starts a
    /// new line. Empty words from repeated spaces are dropped. Example with a limit of 10: "hello
    /// big world" gives "hello big" (9 characters), then "world" on a new line. The result goes to
    /// the GUIText if present, else to the TextMesh.
    /// </summary>
    private void WordWrap(string _sText) {
        m_nCharCount=0;
        int iWhichWord = 0;
        // " "[0] is the space character, so only spaces split words; a backslash-n sequence stays
        // inside a word and is handled below.
        m_Words = _sText.Split(" "[0]);
        m_ResultString = string.Empty;
        for (int i=0; i< m_Words.Length; i++) {
            string WordToAdd = m_Words[i].Trim();
            
            //handle newline
            int iNewLinePos = WordToAdd.IndexOf("\\n");
            // Text before each backslash-n goes on the current line, or on a new one if it would
            // overflow; then the line is ended and the count reset, so the rest of the word starts
            // a fresh line.
            while (iNewLinePos!=-1) {
                string szSubString = WordToAdd.Substring(0,iNewLinePos);
                if (m_nCharCount + (iWhichWord > 0 ? 1 : 0) + szSubString.Length > NumCharPerLine) {
                    m_ResultString += Environment.NewLine;
                    iWhichWord = 0;
                }
                //Padding Space
                if (iWhichWord>0){
                    m_ResultString += " ";
                }
                m_ResultString = m_ResultString + szSubString + Environment.NewLine;
                m_nCharCount = 0;
                iWhichWord = 0;
                // Adding 2 skips both characters of the backslash-n sequence.
                WordToAdd = WordToAdd.Substring(iNewLinePos+2); 
                iNewLinePos = WordToAdd.IndexOf("\\n");
            }
            
            //Check length for overage
            if (WordToAdd.Length>0) {
                // The joining space counts only when the line already holds a word, so a line's
                // first word may use the full limit.
                if (m_nCharCount + (iWhichWord > 0 ? 1 : 0) + WordToAdd.Length <= NumCharPerLine) {
                    if (iWhichWord>0){
                        m_ResultString += " ";
                        m_nCharCount ++;
                    }
                    m_ResultString += WordToAdd;
                    m_nCharCount += WordToAdd.Length;
                    iWhichWord ++;
                } else {
                    m_ResultString = m_ResultString + Environment.NewLine + WordToAdd;
                    m_nCharCount = WordToAdd.Length;
                    iWhichWord = 1;
                }
            }
        }
        if (gameObject.guiText != null) {gameObject.guiText.text = m_ResultString;}
        else if (gameObject.GetComponent<TextMesh>() != null) {gameObject.GetComponent<TextMesh>().text = m_ResultString;}
    }
}
