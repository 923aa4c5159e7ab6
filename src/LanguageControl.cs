/*
 * Keeps the language toggles in sync with the saved language. Awake turns on the toggle named like
 * the stored language. Each later change recolors the labels, saves the chosen toggle's name as
 * the language and, once any toggle has been switched off, returns home.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LanguageControl : MonoBehaviour
{
    [SerializeField] private Color32 checkColor;
	[SerializeField] private Color32 uncheckColor;
    [SerializeField] private ToggleGroup toggleGroup;

    private Toggle cur;
    /// <summary>
    /// False until some toggle is switched off, so the selection made in Awake never navigates
    /// home; it is never reset.
    /// </summary>
    private bool uncheck;
    private GameManager gameManager;
    private GuiManager guiManager;
    
    private void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
        guiManager = FindObjectOfType<GuiManager>();
        var current = gameManager.playerData.language;
        var toggles = toggleGroup.GetComponentsInChildren<Toggle>();
        foreach (var t in toggles)
        {
            t.onValueChanged.AddListener(OnValueChanged);
            if (t.name == current) 
            {
                cur = t;
            }
        }
        if (cur!=null)
        {
            cur.isOn = true;
        }
    }
    
    private void OnValueChanged(bool value)
    {
        if (value)
        {
            if (toggleGroup.AnyTogglesOn())
            {    
                cur = toggleGroup.ActiveToggles().FirstOrDefault();
            }
            cur.GetComponentInChildren<Text>().color = checkColor;
            gameManager.SetLanguage(cur.name);
            if (uncheck)
            {
                guiManager.ButtonHome();
            }
        }
        else
        {
            // Here cur still names the previously selected toggle, so its label gets the unchecked
            // color.
            cur.GetComponentInChildren<Text>().color = uncheckColor;
            uncheck = true;
        }
    }
}
