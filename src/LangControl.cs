/*
 * Maps the device's reported system language to a two-letter code once at startup and stores it
 * under the "Lang" player preference for other code to read. English is the result for English,
 * for Unknown and for any language the switch does not list.
 */
using UnityEngine;

public class LangControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Starts as "en" so every path through the switch leaves a valid code, even before the
		// default branch sets it again.
		string Lang = "en";
		switch (Application.systemLanguage){
		case SystemLanguage.Afrikaans:
			Lang = "af";
			break;
		
		case SystemLanguage.Arabic:
			Lang = "ar";
			break;
	
		case SystemLanguage.Basque:
			Lang = "eu";
			break;
	
		case SystemLanguage.Belarusian:
			Lang = "be";
			break;
	
		case SystemLanguage.Bulgarian:
			Lang = "bg";
			break;
	
		case SystemLanguage.Catalan:
			Lang = "ca";
			break;
	
		case SystemLanguage.Czech:
			Lang = "cs";
			break;
	
		case SystemLanguage.Chinese:
			Lang = "zh";
			break;
	
		case SystemLanguage.Danish:
			Lang = "da";
			break;
	
		case SystemLanguage.Dutch:
			Lang = "nl";
			break;
	
		case SystemLanguage.English:
			Lang = "en";
			break;
	
		case SystemLanguage.Estonian:
			Lang = "et";
			break;
	
		case SystemLanguage.Finnish:
			Lang = "fi";
			break;
	
		case SystemLanguage.French:
			Lang = "fr";
			break;

		case SystemLanguage.German:
			Lang = "de";
			break;
	
		case SystemLanguage.Greek:
			Lang = "el";
			break;
	
		case SystemLanguage.Hebrew:
			Lang = "he";
			break;
	
		case SystemLanguage.Hungarian:
			Lang = "hu";
			break;

		
		case SystemLanguage.Icelandic:
			Lang = "is";
			break;
		
		case SystemLanguage.Indonesian:
			Lang = "id";
			break;
		
		case SystemLanguage.Italian:
			Lang = "it";
			break;

		case SystemLanguage.Japanese:
			Lang = "ja";
			break;

		case SystemLanguage.Korean:
			Lang = "ko";
			break;

		case SystemLanguage.Latvian:
			Lang = "lv";
			break;

		case SystemLanguage.Lithuanian:
			Lang = "lt";
			break;

		case SystemLanguage.Norwegian:
			Lang = "no";
			break;

			case SystemLanguage.Polish:
			Lang = "pl";
			break;

		case SystemLanguage.Portuguese:
			Lang = "pt";
			break;

		case SystemLanguage.Romanian:
			Lang = "ro";
			break;

		case SystemLanguage.Russian:
			Lang = "ru";
			break;

			// SerboCroatian maps to "hr", so players with that system language get the same code
			// as Croatian text would use.
			case SystemLanguage.SerboCroatian:
				Lang = "hr";
				break;

		case SystemLanguage.Spanish:
			Lang = "es";
			break;

		case SystemLanguage.Slovak:
			Lang = "sk";
			break;

		case SystemLanguage.Slovenian:
			Lang = "sl";
			break;

		case SystemLanguage.Swedish:
			Lang = "sv";
			break;

		case SystemLanguage.Thai:
			Lang = "th";
			break;

		case SystemLanguage.Turkish:
			Lang = "tr";
			break;

		case SystemLanguage.Ukrainian:
			Lang = "uk";
			break;

			// Unknown is listed separately but gives the same result as the default branch below.
			case SystemLanguage.Unknown:
				Lang = "en";
				break;
		default:
			Lang = "en";
			break;
		}
		// Written on every start, so it replaces any earlier value, including the "en" that
		// Options.Start writes on a first run. Which of the two values remains depends on which
		// component's Start runs later.
		PlayerPrefs.SetString("Lang", Lang);
		
	}

}
