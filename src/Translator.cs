/*
 * Shows one text in the device's language on a Text or TextMesh and keeps it in LastText for other
 * scripts. Lang turns the system language into a short code, the code is found in Langs, and the
 * entry of Text at the same index is used. With UseAutoUpdate the check repeats every UpdateTime
 * seconds; otherwise it runs once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Translator : MonoBehaviour
{   //кешуємо збережену мову
    /// <summary>
    /// Set even when Show is false, so Shop can read it through FreeText; it stays null until a
    /// language code is matched.
    /// </summary>
    public string LastText;
    //un exit перемінна для збереження останньої мови що була
    private string OldLang;
    //використовуємо для збереження обєкта з теком UnityEngine
    private Text Txt;
    //використовуємо для збереження текотового обєкта
    private TextMesh textMesh;
    //створюємо публічний обєкт
    public GameObject HereText;

    //Масив в котрому є мови
    public string[] Langs = { "en", "ru", "sq", "ar", "hy", "az", "af", "eu", "be", "bg", "bs", "cy", "vi", "hu", "ht", "gl", "nl", "el", "ka", "da", "he", "id", "ga", "it", "is", "es", "ca", "kk", "ky", "zh","ko", "la", "lv", "lt", "mg", "ms", "mt", "mk", "mn", "de", "no", "fa", "pl", "pt", "ro", "sr", "sk", "sl", "sw",
        "tg", "th", "tl", "tt", "tr", "uz", "uk", "fi", "fr", "hr", "cs", "sv", "et", "ja"
                                                   };
    //створюємо масив для опису що має писати 
    public string[] Text = new string[23];
    /// <summary>
    /// When false, only LastText is updated and the visible text is left alone.
    /// </summary>
    public bool Show = true;
    /// <summary>
    /// Seconds between language checks while UseAutoUpdate is on.
    /// </summary>
    public float UpdateTime = 3;
    public bool UseAutoUpdate = true;
    /// <summary>
    /// Maps Application.systemLanguage to a code from Langs. SerboCroatian gives "hr", and Unknown
    /// or any language not listed gives "en", so several codes in Langs are never returned here.
    /// </summary>
    string Lang()
    {
        //створюємо змінну для переводу
        SystemLanguage SeeLang = Application.systemLanguage;
      
        switch (SeeLang)
        {
            case SystemLanguage.Afrikaans:
                return "af";
            case SystemLanguage.Arabic:
                return "ar";
            case SystemLanguage.Basque:
                return "eu";
            case SystemLanguage.Belarusian:
                return "be";
            case SystemLanguage.Bulgarian:
                return "bg";
            case SystemLanguage.Catalan:
                return "ca";
            case SystemLanguage.SerboCroatian:
                return "hr";
            case SystemLanguage.Czech:
                return "cs";
            case SystemLanguage.Chinese:
                return "zh";
            case SystemLanguage.Danish:
                return "da";
            case SystemLanguage.Dutch:
                return "nl";
            case SystemLanguage.English:
                return "en";
            case SystemLanguage.Estonian:
                return "et";
            case SystemLanguage.Finnish:
                return "fi";
            case SystemLanguage.French:
                return "fr";
            case SystemLanguage.German:
                return "de";
            case SystemLanguage.Greek:
                return "el";
            case SystemLanguage.Hebrew:
                return "he";
            case SystemLanguage.Hungarian:
                return "hu";
            case SystemLanguage.Icelandic:
                return "is";
            case SystemLanguage.Indonesian:
                return "id";
            case SystemLanguage.Italian:
                return "it";
            case SystemLanguage.Japanese:
                return "ja";
            case SystemLanguage.Korean:
                return "ko";
            case SystemLanguage.Latvian:
                return "lv";
            case SystemLanguage.Lithuanian:
                return "lt";
            case SystemLanguage.Norwegian:
                return "no";
            case SystemLanguage.Polish:
                return "pl";
            case SystemLanguage.Portuguese:
                return "pt";
            case SystemLanguage.Romanian:
                return "ro";
            case SystemLanguage.Russian:
                return "ru";
            case SystemLanguage.Spanish:
                return "es";
            case SystemLanguage.Slovak:
                return "sk";
            case SystemLanguage.Slovenian:
                return "sl";
            case SystemLanguage.Swedish:
                return "sv";
            case SystemLanguage.Thai:
                return "th";
            case SystemLanguage.Turkish:
                return "tr";
            case SystemLanguage.Ukrainian:
                return "uk";
            case SystemLanguage.Unknown:
                return "en";
        }


        return "en";
    }

    /// <summary>
    /// The text component is searched for on HereText when it is set, else on this object; either
    /// component may be missing.
    /// </summary>
    void Start()
    {
        if (!HereText)
        {
            Txt = this.GetComponent<Text>();
            textMesh = this.GetComponent<TextMesh>();
            
        }
        else
        {
            Txt = HereText.GetComponent<Text>();
            textMesh = HereText.GetComponent<TextMesh>();
        }
        if (UseAutoUpdate)
            AutoUpdate1();
        else
            AutoUpdate();
    }

    /// <summary>
    /// Rewrites the text only when the language code differs from the last one written. The code's
    /// index in Langs selects the entry of Text: "ru" is at index 1, so Text[1] is shown. When both
    /// components exist, only the Text one is written. A code missing from Langs writes nothing and
    /// leaves OldLang unchanged, so the search repeats on every tick.
    /// </summary>
    void AutoUpdate1()
    {
        string Current = Lang();
        if (Current != OldLang)
        {
            for (int i = 0; i < Langs.Length; i++)
            {
                if (Langs[i] == Current)
                {
                    if (Show)
                        if (Txt)
                            Txt.text = "" + Text[i];
                        else
                        if (textMesh)
                            textMesh.text = "" + Text[i];
                    LastText = Text[i];
                    OldLang = Current;
                    break;
                }
            }
        }
        // Reschedules itself, so a language change while running is picked up within UpdateTime
        // seconds.
        Invoke("AutoUpdate1", UpdateTime);
    }
    /// <summary>
    /// Same as AutoUpdate1 but runs once, with no rescheduling.
    /// </summary>
    void AutoUpdate()
    {
        string Current = Lang();
        if (Current != OldLang)
        {
            for (int i = 0; i < Langs.Length; i++)
            {
                if (Langs[i] == Current)
                {
                    if (Show)
                        if (Txt)
                            Txt.text = "" + Text[i];
                        else
                        if (textMesh)
                            textMesh.text = "" + Text[i];
                    LastText = Text[i];
                    OldLang = Current;
                    break;
                }
            }
        }
    }
}
