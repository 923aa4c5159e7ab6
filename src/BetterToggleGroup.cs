/*
 * A ToggleGroup that raises OnChange with the toggle that just turned on. Start hooks each child
 * toggle, ignores turn-off events, and on a turn-on reports the group's first active toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

public class BetterToggleGroup : ToggleGroup {
    public delegate void ChangedEventHandler(Toggle newActive);
    public event ChangedEventHandler OnChange;

    public void Start()
    {
        // Only toggles that are children when Start runs get the listener.
        Toggle[] ts = transform.GetComponentsInChildren<Toggle>();

        foreach (Toggle t in ts)
        {
            t.onValueChanged.AddListener(delegate (bool isSelected)
            {
                if (!isSelected)
                    return;

                Toggle newActive = Active();

                if (newActive != null)
                    DoOnChange(newActive);
            });
        }
    }

    public Toggle Active()
    {
        return ActiveToggles().FirstOrDefault();
    }

    protected virtual void DoOnChange(Toggle newactive) {
        if (OnChange != null) {
            OnChange(newactive);
        }
    }
}
