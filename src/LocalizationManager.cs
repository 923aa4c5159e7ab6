/*
 * Holds the localization table in static state shared by every caller, and turns a key into the
 * text for the selected language. Rows are filled either from CSV through LoadFromCSV or from the
 * saved LocalizationData asset through Init. Each row keeps its key at index 0, and the "KEY" row
 * lists the language names, so a language's column index also indexes every other row. SetLanguage
 * picks that column and raises onChangeLanguage with the font for the language.
 */
using UnityEngine;
using Scripts.Utilities;
using UnityEngine.UI;
using System.Collections.Generic;

public class LocalizationManager : Singleton<LocalizationManager>
{
    private static Dictionary<string, string []> m_data = new Dictionary<string, string[]>();
    private static int currentLanguageIndex = 0;

    public delegate void OnChangeLanguage(Font font);
    public static event OnChangeLanguage onChangeLanguage;

    [SerializeField] private Font standartFont;
    [SerializeField] private Font additionalFont;

    public static void LoadFromCSV(TextAsset asset)
    {
        Debug.Log(asset.text);
        // Clearing matters because LineReader adds with Dictionary.Add, which throws on a key
        // already present.
        m_data.Clear();

        fgCSVReader.LoadFromString(asset.text,new fgCSVReader.ReadLineDelegate(LineReader));

        var dataAsset = Resources.Load<LocalizationData>($"Localization/LocalizationData");

        // The asset is handed this same dictionary object rather than a copy, so it is written out
        // by LocalizationData.OnBeforeSerialize when the asset is saved.
        dataAsset._myDictionary = m_data;
    }

    static void LineReader(int line_index, List<string> line)
    {
        // The whole row is stored, key included, so text columns start at 1.
        m_data.Add(line[0], line.ToArray());
    }

    public static void Init()
    {
        var dataAsset = Resources.Load<LocalizationData>($"Localization/LocalizationData");

        m_data = dataAsset._myDictionary;
    }

    /// <summary>
    /// For example, with a "KEY" row of "KEY,English,Russian", SetLanguage("Russian") sets the
    /// index to 2. An unknown name keeps the previous index, but the event still fires with that
    /// name's font.
    /// </summary>
    public void SetLanguage(string langKey)
    {
        string[] langRow;
        bool ret = m_data.TryGetValue("KEY", out langRow);
        if (ret)
        {
            for (int i = 1; i < langRow.Length; i++)
            {
                string curLang = langRow[i];
                if(curLang == langKey)
                {
                    currentLanguageIndex = i;
                    break;
                }
            }
        }

        Font font = GetFont(langKey);

        if(onChangeLanguage != null)
        {
            onChangeLanguage(font);
        }
    }

    public string GetTextByKey(string key)
    {
        string[] textArray;
        bool ret = m_data.TryGetValue(key, out textArray);

        if (ret)
        {
            return textArray[currentLanguageIndex];
        }
        else
        {
            // A missing key is returned as the text itself, so untranslated fields show their key.
            return key;
        }
    }

    public Font GetFont(string langKey)
    {
        var returnFont = standartFont;
        // Listed languages get additionalFont and every other name gets standartFont.
        switch (langKey)
        {
            case "ChineseSimplified":
            case "ChineseTraditional":
            case "Japanese":
            case "Korean":
            case "Arabic":
            case "Hindi":
                returnFont = additionalFont;
                break;
        }
        return returnFont;
    }
}
