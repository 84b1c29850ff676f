/*
 * Loads one language's JSON text from Resources into a dictionary with upper-cased keys, built
 * once by a lazily created singleton read through Instance and LanguageDictionary.
 */
using UnityEngine;
using System.Collections.Generic;


public class LocalizationManager
{
    private static LocalizationManager s_instance = null;

    private Dictionary<string, string> m_langDictionary;

    // Text Font Settings
    public float DefaultFontScale {
        get { return 0.95f; }
    }

    public bool UseDefaultFont {
        // True whenever the stored language is not "en", including after the constructor stores a
        // language read on Android.
        get{ return (PlayerPrefs.GetString("RegionName", "en") != "en");}
    }

    public static LocalizationManager Instance 
    {
        get {
            if (s_instance == null) { 
                s_instance = new LocalizationManager ();
            }
            return s_instance;
        }
    } 

    private LocalizationManager(){
        // On Android the activity's systemLanguage field replaces the stored choice; if no
        // Languages/<language> asset exists, English is loaded, and the final choice is written
        // back to RegionName.
        string language = PlayerPrefs.GetString ("RegionName", "en");

        if (Application.platform == RuntimePlatform.Android) {
            AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
            language = jo.Get<string> ("systemLanguage");
        }

        TextAsset t = Resources.Load (string.Format ("Languages/{0}", language), typeof(TextAsset)) as TextAsset;
        if (t == null) { // Should not happen, language not supported, load english.
            language = "en";
            t = Resources.Load ("Languages/en", typeof(TextAsset)) as TextAsset;
        }
        PlayerPrefs.SetString ("RegionName", language);

        var LanguageData = new JSONObject (t.text);

        m_langDictionary = new Dictionary<string, string> ();

        for (int i = 0; i < LanguageData.keys.Count; i++) {
            // Keys are upper-cased, so keys differing only in case overwrite each other; values
            // are upper-cased too unless the key contains "OMG", so "start": "Tap to start"
            // becomes START → TAP TO START.
            m_langDictionary [LanguageData.keys [i].ToUpper ()] = LanguageData.keys [i].Contains ("OMG") ? LanguageData.GetField(LanguageData.keys[i]).str : LanguageData.GetField(LanguageData.keys[i]).str.ToUpper();
            // Backslash characters are then stripped from the stored value.
            if (m_langDictionary [LanguageData.keys [i].ToUpper ()].Contains ("\\")) {
                m_langDictionary [LanguageData.keys [i].ToUpper ()] = m_langDictionary [LanguageData.keys [i].ToUpper ()].Replace ("\\", string.Empty);
            }
        }
    }

    public Dictionary<string, string> LanguageDictionary() { return m_langDictionary; }
}
