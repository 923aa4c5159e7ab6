/*
 * Holds one shop entry: its purchase id, price and price type, images, weight, coins ratio and
 * logo, plus its runtime state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ShopItem
{
	public string name;
	public Purchase purchaseId = Purchase.None;
	
	/// <summary>
	/// state and isNew are NonSerialized, so on each load they start at Closed and false instead of
	/// coming from the asset.
	/// </summary>
	[NonSerialized] public ItemState state = ItemState.Closed;
	[HideInInspector] public Toggle toggle;
	
	[HideInInspector] public Image stateImage;
	[HideInInspector] public Text priceText;
	public float price = 0;
	public PriceType priceType;
	public Sprite imageOpened;
	
	[NonSerialized] public bool isNew;
	[HideInInspector] public Image isNewImage;
	[HideInInspector] public Image isVideoCostImage;
	[HideInInspector] public Image isUSDCostImage;
	[HideInInspector] public Image saleImage;
	
	public Weight weight;
	public CoinsRatio coinsRatio;

	[HideInInspector] public bool isNowSale;
	[HideInInspector] public int number;

	public Sprite logo;	
	public string site;
}
