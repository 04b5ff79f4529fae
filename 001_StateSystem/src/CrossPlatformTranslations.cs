/*
 * Picks a language name and hands the bundled translations text to a TranslatorManager. Awake
 * first checks whether more than one instance exists, then creates the manager and calls
 * InitializeTranslationSystem. In the editor the language comes from the Inspector enum
 * CurrentLanugage; in a built player it is always "ENGLISH". The text is loaded from Resources
 * first. If the manager rejects it, a file path is tried: under Assets/Deploy in the editor, or
 * next to the player data otherwise. Failures are only logged, so the component stays alive with
 * whatever state the manager is left in.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Cross Platform Translations (CpT) uses UTF-8 BOM encoding. 
/// By default, Microsoft .NET C# programs use UTF-8 no BOM; Microsoft .NET VB.NET programs use ANSI.
/// If a file is encoded using UTF-8 without BOM and the program attempts to decode the file using UTF-8 BOM, the 
/// program will experience unexpected behavior for UTF-8 characters.
/// http://msdn.microsoft.com/en-us/library/system.text.encoding.utf8.aspx
/// </summary>
public class CrossPlatformTranslations : MonoBehaviour
{
    //  Local TranslatorManager
    private TranslatorManager m_TranslatorManager;
    /// <summary>
    /// Maps culture codes to the same upper-case language names that InitializeTranslationSystem
    /// passes to the manager. Two keys are bare language codes ("cs", "pl") rather than
    /// language-region pairs.
    /// </summary>
    private Dictionary<string, string> _headerCultureMap = new Dictionary<string, string> ()
    {
        { "en-US", "ENGLISH"},
        { "de-DE", "GERMAN"},
        { "it-IT", "ITALIAN"},
        { "fr-FR", "FRENCH"},
        { "es-ES", "SPANISH"},
        { "pt-BR", "BRAZILIANPORTUGUESE"},
        { "el-GR", "GREEK"},
        { "nl-NL", "DUTCH"},
        { "en-GB", "BRITISH"},
        { "fi-FI", "FINNISH"},
        { "hr-HR", "CROATIAN"},
        { "da-DK", "DANISH"},
        { "nb-NO", "NORWEGIAN"},
        { "sv-SE", "SWEDISH"},
        { "hu-HU", "HUNGARIAN"},
        { "vi-VN", "VIETNAMESE"},
        { "ja-JP", "JAPANESE"},
        { "es-MX", "LATINAMERICAN"},
        { "tr-TR", "TURKISH"},
        { "ru-RU", "RUSSIAN"},
        { "en-AU", "AUSTRALIAN"},
        { "fr-CA", "FRENCHCANADIAN"},
        { "pt-PT", "PORTUGUESE"},
        { "en-IE", "IRISH"},
        { "zh-CN", "SIMPLIFIEDCHINESE"},
        { "ar-AE", "ARABIC"},
        { "lv-LV", "LATVIAN"},
        { "ko-KR", "KOREAN"},
        { "th-TH", "THAI"},
        { "sq-AL", "ALBANIAN"},
        { "zh-TW", "TRADITIONALCHINESE"},
        { "cs", "CZECH"},
        { "pl", "POLISH"},
    };

    /// <summary>
    /// English is 0 and the rest follow in alphabetical order, all with implicit values. Unity
    /// stores an enum field as its integer, so inserting a member shifts every later value and
    /// changes what saved CurrentLanugage settings select.
    /// </summary>
    public enum AvailableLanguages
    {           //  C++ Translations Implementation Enum Value
        CL_ENGLISH = 0,  
        CL_ALBANIAN,    
        CL_ARABIC,       
        CL_AUSTRALIAN,  
        CL_BRAZILIANPORTUGUESE, 
        CL_BRITISH,   
        CL_CROATIAN,   
        CL_CZECH,      
        CL_DANISH,     
        CL_DUTCH,     
        CL_FINNISH,   
        CL_FRENCH,     
        CL_FRENCHCANADIAN, 
        CL_GERMAN,   
        CL_GREEK,    
        CL_HUNGARIAN, 
        CL_IRISH,  
        CL_ITALIAN,  
        CL_JAPANESE,  
        CL_KOREAN,    
        CL_LATINAMERICAN, 
        CL_LATVIAN,    
        CL_NORWEGIAN,  
        CL_POLISH,   
        CL_PORTUGUESE,   
        CL_RUSSIAN,  
        CL_SIMPLIFIEDCHINESE, 
        CL_SPANISH,  
        CL_SWEDISH,   
        CL_THAI,      
        CL_TRADITIONALCHINESE, 
        CL_TURKISH,   
        CL_VIETNAMESE
    };

    /// <summary>
    /// Read only in the editor branch of InitializeTranslationSystem; built players ignore it.
    /// </summary>
    public AvailableLanguages CurrentLanugage;                
    /// <summary>
    /// Only the fallback file paths use this name; the Resources load uses its own path.
    /// </summary>
    private string m_sTranslationFileName = "translations.utf8";

    /// <summary>
    /// Exposed through GetTranslationFontSettingsActive; nothing in this class acts on it.
    /// </summary>
    public bool TranslationFontSettings = false;

    //  Getter for the translator manager
    public TranslatorManager Translator
    {
        // Null until Awake has run, and stays null on an instance that destroyed itself as a
        // duplicate.
        get
        {
            return m_TranslatorManager;
        }
    }

    public bool GetTranslationFontSettingsActive()
    {
        return (TranslationFontSettings);
    }

    public void Awake()
    {
        // Look for an existing instance of this class with a different instantiation ID, and destroy this one if found
        CrossPlatformTranslations[] tEntities = (CrossPlatformTranslations[])FindObjectsOfType(typeof(CrossPlatformTranslations));

        // The array includes this instance, so any count above one means another exists. This
        // object then removes its whole GameObject before any manager is created.
        if (tEntities.Length > 1)
        {
            // Destroys every component on this GameObject, not only this one; the return keeps the
            // rest of Awake off a destroyed object.
            DestroyImmediate(gameObject);
            return;
        }

        //  Create the Translation Manager
        if (m_TranslatorManager == null)
        {
            // Created once per instance, before InitializeTranslationSystem, which relies on it
            // being non-null.
            m_TranslatorManager = new TranslatorManager();
        }

        //  In Editor, the active translation is defined from the Editor!
        InitializeTranslationSystem();
    }

    public void Start()
    {
    }


    /// <summary>
    /// Language choice and loading happen in one pass, so changing CurrentLanugage later has no
    /// effect unless this method runs again.
    /// </summary>
    void InitializeTranslationSystem()
    {
        //  ALWAYS assume English and override value with editor settings
        string tLanguageString = "ENGLISH";
        // Default "ENGLISH" is kept if the enum holds a value with no case below.
        if (Application.isEditor)
        {
            //  Set the language enum as defined in the SDK
            switch (CurrentLanugage)
            {
                // Each case yields the member name without its CL_ prefix, e.g. CL_FRENCHCANADIAN
                // gives "FRENCHCANADIAN", matching the values in _headerCultureMap.
                case AvailableLanguages.CL_ENGLISH: tLanguageString = "ENGLISH"; break;
                case AvailableLanguages.CL_ALBANIAN: tLanguageString = "ALBANIAN"; break;
                case AvailableLanguages.CL_ARABIC: tLanguageString = "ARABIC"; break;
                case AvailableLanguages.CL_AUSTRALIAN: tLanguageString = "AUSTRALIAN"; break;
                case AvailableLanguages.CL_BRAZILIANPORTUGUESE: tLanguageString = "BRAZILIANPORTUGUESE"; break;
                case AvailableLanguages.CL_BRITISH: tLanguageString = "BRITISH"; break;
                case AvailableLanguages.CL_CROATIAN: tLanguageString = "CROATIAN"; break;
                case AvailableLanguages.CL_CZECH: tLanguageString = "CZECH"; break;
                case AvailableLanguages.CL_DANISH: tLanguageString = "DANISH"; break;
                case AvailableLanguages.CL_DUTCH: tLanguageString = "DUTCH"; break;
                case AvailableLanguages.CL_FINNISH: tLanguageString = "FINNISH"; break;
                case AvailableLanguages.CL_FRENCH: tLanguageString = "FRENCH"; break;
                case AvailableLanguages.CL_FRENCHCANADIAN: tLanguageString = "FRENCHCANADIAN"; break;
                case AvailableLanguages.CL_GERMAN: tLanguageString = "GERMAN"; break;
                case AvailableLanguages.CL_GREEK: tLanguageString = "GREEK"; break;
                case AvailableLanguages.CL_HUNGARIAN: tLanguageString = "HUNGARIAN"; break;
                case AvailableLanguages.CL_IRISH: tLanguageString = "IRISH"; break;
                case AvailableLanguages.CL_ITALIAN: tLanguageString = "ITALIAN"; break;
                case AvailableLanguages.CL_JAPANESE: tLanguageString = "JAPANESE"; break;
                case AvailableLanguages.CL_KOREAN: tLanguageString = "KOREAN"; break;
                case AvailableLanguages.CL_LATINAMERICAN: tLanguageString = "LATINAMERICAN"; break;
                case AvailableLanguages.CL_LATVIAN: tLanguageString = "LATVIAN"; break;
                case AvailableLanguages.CL_NORWEGIAN: tLanguageString = "NORWEGIAN"; break;
                case AvailableLanguages.CL_POLISH: tLanguageString = "POLISH"; break;
                case AvailableLanguages.CL_PORTUGUESE: tLanguageString = "PORTUGUESE"; break;
                case AvailableLanguages.CL_RUSSIAN: tLanguageString = "RUSSIAN"; break;
                case AvailableLanguages.CL_SIMPLIFIEDCHINESE: tLanguageString = "SIMPLIFIEDCHINESE"; break;
                case AvailableLanguages.CL_SPANISH: tLanguageString = "SPANISH"; break;
                case AvailableLanguages.CL_SWEDISH: tLanguageString = "SWEDISH"; break;
                case AvailableLanguages.CL_THAI: tLanguageString = "THAI"; break;
                case AvailableLanguages.CL_TRADITIONALCHINESE: tLanguageString = "TRADITIONALCHINESE"; break;
                case AvailableLanguages.CL_TURKISH: tLanguageString = "TURKISH"; break;
                case AvailableLanguages.CL_VIETNAMESE: tLanguageString = "VIETNAMESE"; break;
            }
        }
        else
        {
            // Players never read CurrentLanugage; the language is fixed here.
            tLanguageString = "ENGLISH";
        }

        //  Load the translations text
        TextAsset tTextAsset = new TextAsset();
        // Resources.Load takes a path inside a Resources folder without the file extension. The
        // "as" cast yields null when nothing is found or the asset is not a TextAsset, and the
        // object created above is simply replaced.
        tTextAsset = Resources.Load("CrossplatformData/translations") as TextAsset;

        //  Initialize the CpT Translation Manager
        if (!m_TranslatorManager.Initialize(tTextAsset, tLanguageString))
        {
            // Logged even when a fallback below succeeds, so this error alone does not mean
            // translations are missing.
            Debug.LogError("TranslatorManager failed to initialize");

            if (Application.isEditor)
            {
                // In the editor Application.dataPath is the project's Assets folder, so this reads
                // Assets/Deploy/translations.utf8.
                if (!m_TranslatorManager.Initialize(Application.dataPath + "/Deploy/" + m_sTranslationFileName, tLanguageString))
                {
                    Debug.LogError("Translator Manager failed to Initialize!\n");
                }
            }
            // Try the path for Android or iPhone
            else if (!m_TranslatorManager.Initialize(Application.dataPath + "/" + m_sTranslationFileName, tLanguageString))
            {
                // Logged when the file next to Application.dataPath also fails; no further
                // fallback follows.
                Debug.LogError("Translator Manager failed to Initialize!\n");   
            }

        }
    }
}
