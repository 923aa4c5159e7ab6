using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Catalogue asset holding every achievement plus the colours of their check marks.
/// </summary>
[CreateAssetMenu(fileName = "AchivmentsItems", menuName = "Achivments/AchivmentsItems")]
public class AchivmentsItems : ScriptableObject
{
	public Achivment this[int index]
	{
		get { return list[index]; }
	}

	public int Length => list.Length;

	[SerializeField] private Achivment[] list;

	public Color32 availableColor;
	public Color32 nonAvailableColor;

	/// <summary>
	/// Each lookup returns the first match, or null when none matches.
	/// </summary>
	public Achivment GetAchivment(Toggle toggle)
	{
		return list.Where(x => x.toggle == toggle).FirstOrDefault();
	}

	public Achivment GetAchivment(AchivmentState state)
	{
		return list.Where(x => x.state == state).FirstOrDefault();
	}
}
