using UnityEngine;
using UnityEngine.UI;
using Scripts.Utilities;


public class UILocalizationField : MonoBehaviour
{
    Text mText;

    public string stringID;
    string value;

    public void Localize(Font font)
    {
        // GetValue stores the result in value, which is read on the next line.
        GetValue(stringID);
        mText.text = value;
        mText.font = font;
    }

    public string GetValue(string stringID)
    {
        // An empty ID returns early and leaves value and stringID unchanged, so the text keeps its
        // previous value.
        if (string.IsNullOrEmpty(stringID))
        {
            return string.Empty;
        }
        else
        {
            this.stringID = stringID;
        }

        value = LocalizationManager.Instance.GetTextByKey(stringID);

        return value;
    }

    void Start()
    {
        mText = GetComponent<Text>();
        
        // The handler is added on Start and removed in OnDestroy.
        LocalizationManager.onChangeLanguage += Localize;

        // The "KEY" row holds the language names, so this is the current language's font.
        Localize(LocalizationManager.Instance.GetFont(LocalizationManager.Instance.GetTextByKey("KEY")));
    }

    void OnDestroy()
    {
        LocalizationManager.onChangeLanguage -= Localize;
    }
}
