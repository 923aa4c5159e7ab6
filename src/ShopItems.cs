/*
 * A ScriptableObject asset holds the shop's items and shared colors. The indexer and Length pass
 * straight through to the array, and each lookup returns the first matching item, or null when
 * none match.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "ShopItems", menuName = "Shop/ShopItems")]
public class ShopItems : ScriptableObject
{
	public ShopItem this[int index]
	{
		get { return list[index]; }
		set { list[index] = value; }
	}

	public int Length => list.Length;

	[SerializeField] private ShopItem[] list;

	public Color32 availableColor;
	public Color32 nonAvailableColor;
	public Color32 availableColorAds;
	public Color32 availableColorUSD;
	public Color32 saleColor;

	public ShopItem GetShopItem(Toggle toggle)
	{
		return list.Where(x => x.toggle == toggle).FirstOrDefault();
	}

	public ShopItem GetSelected()
	{
		return list.Where(x => x.state == ItemState.Selected).FirstOrDefault();
	}

	public ShopItem GetByPurchaseId(Purchase id)
	{
		return list.Where(x => x.purchaseId == id).FirstOrDefault();
	}

	public ShopItem GetNowSale()
	{
		return list.Where(x => x.isNowSale).FirstOrDefault();
	}	

	public ShopItem[] GetClosedInGame()
	{
		return list.Where(x => x.state == ItemState.Closed && x.priceType == PriceType.InGame).ToArray();
	}

	/// <summary>
	/// Makes item 0 Selected and every other item Closed, so GetSelected then returns the first
	/// item; an empty list is left unchanged.
	/// </summary>
	public void Reset()
	{
		for (int i = 0; i < list.Length; i++)
		{
			if (i==0)
			{
				list[i].state = ItemState.Selected;				
			}
			else
			{
				list[i].state = ItemState.Closed;	
			}
		}
	}
}
