using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inspector entry for one achievement; fields marked HideInInspector are bound at runtime.
/// </summary>
[Serializable]
public class Achivment
{
	/// <summary>
	/// Localization key of the achievement text.
	/// </summary>
	public string name;
	public int reward;
	public Sprite imageOpened;
	public FontStyle descriptionFontStyle;
	public Color descriptionFontColor;

	/// <summary>
	/// Not serialized, so state and the new flag start as Closed and false on each load until set
	/// again from the save.
	/// </summary>
	[NonSerialized] public AchivmentState state = AchivmentState.Closed;
	[HideInInspector] public Toggle toggle;

	[NonSerialized] public bool isNew;
	[HideInInspector] public Image isNewImage;
	[HideInInspector] public Image stateImage;
	[HideInInspector] public Image checkImage;
}
