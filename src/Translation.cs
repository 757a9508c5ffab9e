/*
 * Sets a UI Text to the string for the current language, indexed by the Language enum value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Survival.Core;

namespace Survival
{
    public class Translation : MonoBehaviour
    {
        public List<string> translations;
        Text text;

        void Start()
        {
            text = GetComponent<Text>();
            SetTranslation(LocalizationManager.Instance.language);
        }

        public void SetTranslation(Language language)
        {
            // Falls back to the first entry when no string exists for that index, so the list
            // needs at least one entry.
            if (translations.Count > (int)language)
                text.text = translations[(int)language];
            else
                text.text = translations[0];
        }
    }
}
