/*
 * Keeps one language setting that persists across scenes. On startup it loads a saved choice or
 * picks one from the device language, and ChangeLanguage stores a new choice and applies it again
 * to the active Translation components.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Survival.Core;

namespace Survival
{
    public class LocalizationManager : MonoBehaviour
    {
        private static LocalizationManager instance;
        public static LocalizationManager Instance { get { return instance; } }

        public Language language;
        public int lang_count = 2;
        
        private void Awake()
        {
            if (instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            // An "sl" value of 1 marks that the player has chosen a language. Without it, a
            // Russian device gets Russian and every other system language gets English.
            if (PlayerPrefs.GetInt("sl") == 1)
            {
                language = (Language)PlayerPrefs.GetInt("Language");
            }
            else
            {
                if (Application.systemLanguage == SystemLanguage.Russian)
                {
                    language = Language.Russian;
                }
                else
                {
                    language = Language.English;
                }
            }
        }

        public void ChangeLanguage(int lang)
        {
            PlayerPrefs.SetInt("sl", 1);
            PlayerPrefs.SetInt("Language", lang);
            language = (Language)lang;
            List<Translation> translations = new List<Translation>();
            // FindObjectsOfType returns only active components; Translation objects that start
            // later pick up the language in their own Start.
            translations.AddRange(FindObjectsOfType<Translation>());
            for (int i = 0; i < translations.Count; i++)
            {
                translations[i].SetTranslation(language);
            }
        }
    }
}
