/*
 * Drives the weapon shop screen. It loads the ShopItems asset from Resources, overlays the
 * player's saved states, sale flags and remaining ad prices, binds each item to a toggle in four
 * UI groups, and redraws prices, badges and buttons. Toggle changes go through TglGroupOnChange,
 * which moves the Selected state, raises the weapon-change event and fills the spec panel. The
 * buy, reward-video and store-purchase paths change item states and then persist them through
 * SaveShopData. Start must run LoadShopData, then InitGroup, then InitShop, because InitShop reads
 * the UI references that InitGroup attaches.
 */
using System;
using Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
	[SerializeField]
	private BetterToggleGroup toggleGroup;
	[SerializeField]
	private Transform groupL;
	[SerializeField]
	private Transform groupL2;
	[SerializeField]
	private Transform groupM;
	[SerializeField]
	private Transform groupH;
	[SerializeField]
	private Transform buyButton;
	[SerializeField]
	private Transform getCoinsButton;
	[SerializeField]
	private Transform watchAdsButton;
	[SerializeField]
	private Transform buyButtonUSD;
	[SerializeField]
	private Transform playButton;
	[SerializeField]
	private Transform siteButton;
	[SerializeField]
	private Text weaponName;
	[SerializeField]
	private Image openL;
	[SerializeField]
	private Image openM;
	[SerializeField]
	private Image openH;
	[SerializeField]
	private Image closeM;
	[SerializeField]
	private Image closeH;
	[SerializeField]
	private Image openX1;
	[SerializeField]
	private Image openX2;
	[SerializeField]
	private Image openX3;
	[SerializeField]
	private Image closeX2;
	[SerializeField]
	private Image closeX3;
	[SerializeField]
	private Image logo;
	[SerializeField]
	private AutoScroller autoScroller;
	[SerializeField]
	private float saleRatio;
	[SerializeField]
	private ParticleSystem buyParticles;
	[SerializeField]
	private GameObject loadingGo;
	/// <summary>
	/// Loaded in LoadShopData; its items share one index order with the saved player lists and with
	/// the UI children walked by InitGroup.
	/// </summary>
	private ShopItems shopData;
	/// <summary>
	/// Item last chosen in the toggle group. InitShop first sets it from the Selected item, and
	/// TglGroupOnChange, BuyButton and the reward and purchase paths need it non-null.
	/// </summary>
	private ShopItem curItem;
	private GameManager gameManager;
	private GuiManager guiManager;
	private ParticlesManager particlesManager;
	private IAPManager iapManager;
	/// <summary>
	/// Next shopData index to bind. It is shared across the four InitGroup calls, so their children
	/// map to consecutive items.
	/// </summary>
	private int initIndex;
	/// <summary>
	/// Price of the cheapest closed coin-priced item the player cannot yet afford, found in
	/// InitShop and read by RecalcAvailable.
	/// </summary>
	private float minCost;
	/// <summary>
	/// How long a sale lasts before SetNewSale replaces it.
	/// </summary>
	private TimeSpan saleSpan = new TimeSpan(24, 0, 0);

	private void Awake()
	{
		gameManager = FindObjectOfType<GameManager>();
		guiManager = FindObjectOfType<GuiManager>();
		iapManager = FindObjectOfType<IAPManager>();
		particlesManager = FindObjectOfType<ParticlesManager>();
		// The wrapper keeps the default sound flag for taps, while InitShop calls TglGroupOnChange
		// directly with sound off.
		toggleGroup.OnChange += delegate(Toggle newActive)
		{
			TglGroupOnChange(newActive);
		};
		initIndex = 0;
	}

	private void Start()
	{
		LoadShopData();
		InitGroup(groupL);
		InitGroup(groupL2);
		InitGroup(groupM);
		InitGroup(groupH);
		InitShop();
	}

	private void LoadShopData()
	{
		shopData = (ShopItems)Resources.Load("Shop/ShopItems");
		var weaponStates = gameManager.playerData.weaponStates;
		var weaponsNovelty = gameManager.playerData.weaponsNovelty;
		var weaponsSale = gameManager.playerData.weaponsSale;
		// The saved lists set the count, so items added to the asset after the save keep the
		// asset's default state, novelty and sale flags; all three lists are read at the same
		// index.
		for (var i = 0; i < weaponStates.Count; i++)
		{
			shopData[i].state = weaponStates[i];
			shopData[i].isNew = weaponsNovelty[i];
			shopData[i].isNowSale = weaponsSale[i];
		}

		var weaponsAdsPrice = gameManager.playerData.weaponsAdsPrice;
		// An empty list means no ad progress was saved, so every Ads item keeps its asset price.
		if (weaponsAdsPrice.Count == 0)
		{
			return;
		}

		// Ads prices are stored only for Ads-type items, in asset order, so adsIndex walks the saved
		// list once per Ads item.
		var adsIndex = 0;
		for (var j = 0; j < shopData.Length; j++)
		{
			// An Ads item added to the asset since the save keeps the asset's price.
			if (shopData[j].priceType == PriceType.Ads && adsIndex < weaponsAdsPrice.Count)
			{
				shopData[j].price = weaponsAdsPrice[adsIndex];
				adsIndex++;
			}
		}
	}

	private void SaveShopData()
	{
		var weaponStates = gameManager.playerData.weaponStates;
		var weaponsNovelty = gameManager.playerData.weaponsNovelty;
		var weaponsSale = gameManager.playerData.weaponsSale;
		// With more than one saved entry the lists are updated in place; with zero or one entry
		// they are rebuilt from the asset.
		if (weaponStates.Count > 1)
		{
			// Items added to the asset since the save get their entries here.
			while (weaponStates.Count < shopData.Length)
			{
				weaponStates.Add(ItemState.Closed);
				weaponsNovelty.Add(false);
				weaponsSale.Add(false);
			}
			for (var i = 0; i < shopData.Length; i++)
			{
				weaponStates[i] = shopData[i].state;
				weaponsNovelty[i] = shopData[i].isNew;
				weaponsSale[i] = shopData[i].isNowSale;
			}
		}
		else
		{
			weaponStates.Clear();
			weaponsNovelty.Clear();
			weaponsSale.Clear();
			for (var j = 0; j < shopData.Length; j++)
			{
				weaponStates.Add(shopData[j].state);
				weaponsNovelty.Add(shopData[j].isNew);
				weaponsSale.Add(shopData[j].isNowSale);
			}
		}

		// Remaining ad prices are written in asset order of the Ads items, and the list grows when
		// new Ads items appear. Example: Ads items priced 3 and 5 give the list 3, 5.
		var weaponsAdsPrice = gameManager.playerData.weaponsAdsPrice;
		var adsIndex = 0;
		if (weaponsAdsPrice.Count > 0)
		{
			for (var k = 0; k < shopData.Length; k++)
			{
				if (shopData[k].priceType == PriceType.Ads)
				{
					if (adsIndex == weaponsAdsPrice.Count)
					{
						weaponsAdsPrice.Add(0);
					}
					weaponsAdsPrice[adsIndex] = shopData[k].price;
					adsIndex++;
				}
			}
		}
		else
		{
			weaponsAdsPrice.Clear();
			for (var l = 0; l < shopData.Length; l++)
			{
				if (shopData[l].priceType == PriceType.Ads)
				{
					weaponsAdsPrice.Add(shopData[l].price);
					adsIndex++;
				}
			}
		}

		gameManager.SavePlayerData();
	}

	/// <summary>
	/// Binds each child to the next shop item through its Background, Price, New, Video, USD, Sale
	/// and Number children. A missing child makes Find return null, and the GetComponent call after
	/// it throws. Number is parsed from the label text, so non-numeric text throws a
	/// FormatException.
	/// </summary>
	private void InitGroup(Transform group)
	{
		foreach (Transform child in group)
		{
			var shopItem = shopData[initIndex];
			shopItem.stateImage = child.Find("Background").GetComponent<Image>();
			shopItem.toggle = child.GetComponent<Toggle>();
			shopItem.priceText = child.Find("Price").GetComponent<Text>();
			shopItem.priceText.text = $"{shopItem.price}";
			shopItem.isNewImage = child.Find("New").GetComponent<Image>();
			shopItem.isVideoCostImage = child.Find("Video").GetComponent<Image>();
			shopItem.isUSDCostImage = child.Find("USD").GetComponent<Image>();
			shopItem.saleImage = child.Find("Sale").GetComponent<Image>();
			shopItem.number = Convert.ToInt32(child.Find("Number").GetComponent<Text>().text);
			initIndex++;
		}
	}

	/// <summary>
	/// Keeps one item from GetClosedInGame on sale. When no sale is active or the current one is
	/// older than saleSpan, the old sale is cleared, its plain price text is restored and a random
	/// item is flagged. The int overload of Random.Range excludes its upper bound, so every index
	/// is in range.
	/// </summary>
	private void SetNewSale()
	{
		var closedInGame = shopData.GetClosedInGame();
		if (closedInGame.Length == 0)
		{
			return;
		}

		var utcNow = DateTime.UtcNow;
		var lastNewSale = gameManager.playerData.lastNewSale;
		var nowSale = shopData.GetNowSale();
		var noSale = nowSale == null;
		// Example: a sale started 25 hours ago exceeds the 24-hour span and is replaced; one
		// started 23 hours ago stays.
		var saleExpired = utcNow - lastNewSale > saleSpan;

		if (!noSale && !saleExpired)
		{
			return;
		}

		var saleIndex = UnityEngine.Random.Range(0, closedInGame.Length);
		if (nowSale != null)
		{
			nowSale.isNowSale = false;
			nowSale.priceText.text = $"{nowSale.price}";
		}

		closedInGame[saleIndex].isNowSale = true;
		gameManager.playerData.lastNewSale = utcNow;
	}

	/// <summary>
	/// Redraws every item from its state and price type and recomputes minCost. SetNewSale runs
	/// first so the sale flags read below are current. With isOnSelected, the Selected item's
	/// toggle is switched on, its specs are shown silently and the scroller is moved to i + 1.
	/// </summary>
	public void InitShop(bool isOnSelected = true)
	{
		// Reset to a large value so the first closed unaffordable item can lower it.
		minCost = 2147483648f;
		SetNewSale();
		for (var i = 0; i < shopData.Length; i++)
		{
			var shopItem = shopData[i];
			shopItem.toggle.interactable = true;
			if (shopItem.isNew)
			{
				shopItem.isNewImage.enabled = true;
			}
			else
			{
				shopItem.isNewImage.enabled = false;
			}

			switch (shopItem.state)
			{
				case ItemState.Open:
					shopItem.stateImage.sprite = shopItem.imageOpened;
					shopItem.priceText.enabled = false;
					shopItem.isVideoCostImage.enabled = false;
					shopItem.isUSDCostImage.enabled = false;
					break;
				case ItemState.Closed:
					shopItem.toggle.isOn = false;
					switch (shopItem.priceType)
					{
						case PriceType.InGame:
							shopItem.priceText.color = shopData.nonAvailableColor;
							break;
						case PriceType.Ads:
							shopItem.priceText.color = shopData.availableColorAds;
							shopItem.isVideoCostImage.enabled = true;
							IncreaseText(ref shopItem.priceText);
							break;
						case PriceType.USD:
							shopItem.priceText.color = shopData.availableColorUSD;
							shopItem.priceText.text = iapManager.GetLocalizedPrice(shopItem.purchaseId, true);
							break;
					}

					break;
				case ItemState.Selected:
					curItem = shopItem;
					shopItem.stateImage.sprite = shopItem.imageOpened;
					shopItem.priceText.enabled = false;
					shopItem.isVideoCostImage.enabled = false;
					shopItem.isUSDCostImage.enabled = false;
					if (isOnSelected)
					{
						shopItem.toggle.isOn = true;
						// Called directly with sound off; like a tap, this also saves and calls
						// NextTutor.
						TglGroupOnChange(shopItem.toggle, false);
						autoScroller.SetScrolState(i + 1);
					}

					break;
			}

			var coins = gameManager.Coins;
			// Ads and USD items skip coin colouring, minCost and the sale badge.
			if (shopItem.priceType == PriceType.Ads || shopItem.priceType == PriceType.USD)
			{
				continue;
			}

			if (shopItem.price <= coins)
			{
				shopItem.priceText.color = shopData.availableColor;
			}
			else if (shopItem.price < minCost && shopItem.state == ItemState.Closed || minCost == 0f)
			{
				minCost = shopItem.price;
				RecalcAvailable(gameManager.Coins);
			}

			if (!shopItem.isNowSale)
			{
				shopItem.saleImage.enabled = false;
			}
			else
			{
				shopItem.priceText.color = shopData.saleColor;
				// The sale price is truncated toward zero: price 99 with saleRatio 0.25 gives 99 -
				// 24.75 = 74.25, shown as 74.
				shopItem.priceText.text = $"{(int)(shopItem.price - saleRatio * shopItem.price)}";
				shopItem.saleImage.enabled = true;
			}
		}
	}

	/// <summary>
	/// The coin cost is the truncated sale price while the item is on sale, else the price cast to
	/// int. The previous Selected item becomes Open and curItem becomes Selected. InitShop redraws
	/// before SaveShopData persists the new states. Items that reach here with price 0, from the ad
	/// or USD paths, cost nothing.
	/// </summary>
	public void BuyButton()
	{
		var cost = (float)(curItem.isNowSale ? ((int)(curItem.price - saleRatio * curItem.price)) : ((int)curItem.price));
		curItem.isNowSale = false;
		gameManager.SpendMoney((int)cost);
		var selected = shopData.GetSelected();
		if (selected != null)
		{
			selected.state = ItemState.Open;
		}

		curItem.state = ItemState.Selected;
		particlesManager.EmitCoins(buyParticles);
		SoundManager.Play("guiBuyKnife");
		Singleton<AchivmentsControl>.Instance.CheckWeapon(curItem.number);
		Singleton<AnalyticsManager>.Instance.BuyKnifeEvent(curItem.name);
		InitShop();
		SaveShopData();
	}

	/// <summary>
	/// Marks an item Open without selecting it or saving; GetWeaponsPack and GetVideoCostWeapons
	/// save once after their loops.
	/// </summary>
	private void GetWeapon(ShopItem item)
	{
		item.state = ItemState.Open;
		item.isNowSale = false;
		Singleton<AchivmentsControl>.Instance.CheckWeapon(item.number);
		Singleton<AnalyticsManager>.Instance.BuyKnifeEvent(item.name);
	}

	public void GetWeaponsPack(int[] indexes)
	{
		for (var i = 0; i < indexes.Length; i++)
		{
			GetWeapon(shopData[indexes[i]]);
		}

		SaveShopData();
	}

	public void WatchAdsButton()
	{
		SoundManager.Play("guiTap");
		gameManager.ShowRewardedVideo(new Action(GetPriceReward));
	}

	/// <summary>
	/// Each rewarded video lowers the remaining ad price by one and saves it, and at zero the item
	/// is bought for free. Example: price 3 needs three videos, and the third one calls BuyButton.
	/// </summary>
	private void GetPriceReward()
	{
		curItem.price -= 1f;
		if (curItem.price == 0f)
		{
			BuyButton();
			return;
		}

		curItem.priceText.text = $"{curItem.price}";
		IncreaseText(ref curItem.priceText);
		SaveShopData();
	}

	public void GetVideoCostWeapons()
	{
		for (var i = 0; i < shopData.Length; i++)
		{
			if (shopData[i].priceType == PriceType.Ads && shopData[i].state == ItemState.Closed)
			{
				GetWeapon(shopData[i]);
			}
		}

		SaveShopData();
	}

	public void BuyButtonUSD()
	{
		iapManager.PurchaseWeapon(curItem.purchaseId);
	}

	/// <summary>
	/// When the shop screen is not shown, the bought item is only marked Open. Otherwise it becomes
	/// curItem with price 0, so BuyButton selects it for no coins.
	/// </summary>
	public void FinishBuyUSD(Purchase item)
	{
		if (guiManager.GetCurrentGuiState() != GuiState.Weapons)
		{
			var shopItem = shopData.GetByPurchaseId(item);
			GetWeapon(shopItem);
			return;
		}

		curItem = shopData.GetByPurchaseId(item);
		curItem.price = 0f;
		BuyButton();
	}

	/// <summary>
	/// Устанавливает нож по индексу активным и OPEN
	/// </summary>
	public void SetNew(int index)
	{
		// Only a Closed item is granted. The current Selected item is demoted, so GetSelected must
		// return an item here. The weapon-change event fires without redrawing the shop.
		var shopItem = shopData[index];
		if (shopItem.state != ItemState.Closed)
		{
			return;
		}

		shopItem.isNew = true;
		shopData.GetSelected().state = ItemState.Open;
		shopItem.state = ItemState.Selected;
		Singleton<AchivmentsControl>.Instance.CheckWeapon(shopData[index].number);
		EventManager.ChangeWeapon(shopItem.number, shopItem.coinsRatio);
		shopItem.isNew = true;
		SaveShopData();
	}

	/// <summary>
	/// True for both Open and Selected items.
	/// </summary>
	public bool Exists(int index)
	{
		return shopData[index].state != ItemState.Closed;
	}

	/// <summary>
	/// If the previous item was Selected and the new one is Open, the previous item drops to Open.
	/// An Open target is then promoted to Selected after whatever GetSelected returns is demoted. A
	/// Closed target is only previewed, so the equipped weapon keeps its Selected state. Viewing an
	/// item clears its New flag, and every change saves and calls NextTutor.
	/// </summary>
	private void TglGroupOnChange(Toggle newActive, bool sound = true)
	{
		var shopItem = shopData.GetShopItem(newActive);
		if (curItem.state == ItemState.Selected && shopItem.state == ItemState.Open)
		{
			curItem.state = ItemState.Open;
		}
		else if (curItem.state == ItemState.Closed && shopItem.state == ItemState.Closed)
		{
			curItem.state = ItemState.Closed;
		}

		curItem = shopItem;
		if (curItem.state == ItemState.Open)
		{
			var selected = shopData.GetSelected();
			if (selected != null)
			{
				selected.state = ItemState.Open;
			}

			curItem.state = ItemState.Selected;
		}

		if (curItem.state == ItemState.Selected)
		{
			EventManager.ChangeWeapon(curItem.number, curItem.coinsRatio);
			Singleton<AnalyticsManager>.Instance.SelectKnifeEvent(curItem.name);
		}

		SetWeightSpecs(curItem.weight);
		SetCoinsRatioSpecs(curItem.coinsRatio);
		SetStateSpecs(curItem.state);
		if (curItem.isNew)
		{
			curItem.isNew = false;
		}

		if (sound)
		{
			SoundManager.Play("guiTap");
		}

		SaveShopData();
		gameManager.NextTutor(false);
	}

	/// <summary>
	/// Lights the weight gauge cumulatively: L shows one segment, M two and H three, with the close
	/// images covering the unlit ones. Any other value leaves the images as they were.
	/// SetCoinsRatioSpecs does the same for x1 to x3.
	/// </summary>
	private void SetWeightSpecs(Weight weight)
	{
		switch (weight)
		{
			case Weight.L:
				openL.enabled = true;
				openM.enabled = false;
				openH.enabled = false;
				closeM.enabled = true;
				closeH.enabled = true;
				return;
			case Weight.M:
				openL.enabled = true;
				openM.enabled = true;
				openH.enabled = false;
				closeM.enabled = false;
				closeH.enabled = true;
				return;
			case Weight.H:
				openL.enabled = true;
				openM.enabled = true;
				openH.enabled = true;
				closeM.enabled = false;
				closeH.enabled = false;
				return;
			default:
				return;
		}
	}

	private void SetCoinsRatioSpecs(CoinsRatio ratio)
	{
		switch (ratio)
		{
			case CoinsRatio.x1:
				openX1.enabled = true;
				openX2.enabled = false;
				openX3.enabled = false;
				closeX2.enabled = true;
				closeX3.enabled = true;
				return;
			case CoinsRatio.x2:
				openX1.enabled = true;
				openX2.enabled = true;
				openX3.enabled = false;
				closeX2.enabled = false;
				closeX3.enabled = true;
				return;
			case CoinsRatio.x3:
				openX1.enabled = true;
				openX2.enabled = true;
				openX3.enabled = true;
				closeX2.enabled = false;
				closeX3.enabled = false;
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// Fills the name, logo and site button, then picks the action. Open or Selected shows Play. A
	/// Closed item shows Buy when its full or sale price is affordable and Get Coins when it is
	/// not; an Ads item shows Watch Ads once a rewarded video is loaded and the loading indicator
	/// until then; a USD item shows its buy button only once a localized price exists. The preview
	/// index is number - 1, and only an unaffordable coin item is previewed as Closed.
	/// </summary>
	private void SetStateSpecs(ItemState state)
	{
		var coins = gameManager.Coins;
		weaponName.text = $"{curItem.name}";
		if (curItem.logo != null)
		{
			logo.sprite = curItem.logo;
			logo.enabled = true;
		}
		else
		{
			logo.enabled = false;
		}

		if (!string.IsNullOrEmpty(curItem.site))
		{
			siteButton.gameObject.SetActive(true);
		}
		else
		{
			siteButton.gameObject.SetActive(false);
		}

		switch (state)
		{
			case ItemState.Open:
			case ItemState.Selected:
				buyButton.gameObject.SetActive(false);
				getCoinsButton.gameObject.SetActive(false);
				watchAdsButton.gameObject.SetActive(false);
				buyButtonUSD.gameObject.SetActive(false);
				playButton.gameObject.SetActive(true);
				loadingGo.SetActive(false);
				Singleton<WeaponPreview3D>.Instance.SetWeapon(curItem.number - 1, ItemState.Open);
				break;
			case ItemState.Closed:
				// Example: price 100, saleRatio 0.3 and 75 coins fails at the full price but
				// passes at the sale price of 70.
				if ((curItem.price <= coins || curItem.isNowSale && (int)(curItem.price - saleRatio * curItem.price) <= coins)
					&& curItem.priceType != PriceType.Ads && curItem.priceType != PriceType.USD)
				{
					getCoinsButton.gameObject.SetActive(false);
					watchAdsButton.gameObject.SetActive(false);
					buyButtonUSD.gameObject.SetActive(false);
					playButton.gameObject.SetActive(false);
					buyButton.gameObject.SetActive(true);
					loadingGo.SetActive(false);
					// Copies the price label, which already holds the sale price while the item is
					// on sale.
					buyButton.GetChild(0).GetComponent<Text>().text = curItem.priceText.text;
					Singleton<WeaponPreview3D>.Instance.SetWeapon(curItem.number - 1, ItemState.Open);
				}
				else if (curItem.priceType != PriceType.Ads && curItem.priceType != PriceType.USD)
				{
					buyButton.gameObject.SetActive(false);
					watchAdsButton.gameObject.SetActive(false);
					buyButtonUSD.gameObject.SetActive(false);
					playButton.gameObject.SetActive(false);
					getCoinsButton.gameObject.SetActive(true);
					loadingGo.SetActive(false);
					Singleton<WeaponPreview3D>.Instance.SetWeapon(curItem.number - 1, ItemState.Closed);
				}
				else if (curItem.priceType == PriceType.Ads)
				{
					buyButton.gameObject.SetActive(false);
					getCoinsButton.gameObject.SetActive(false);
					buyButtonUSD.gameObject.SetActive(false);
					playButton.gameObject.SetActive(false);
					if (gameManager.IsRewardedVideoLoaded())
					{
						loadingGo.SetActive(false);
						watchAdsButton.gameObject.SetActive(true);
					}
					else
					{
						loadingGo.SetActive(true);
						watchAdsButton.gameObject.SetActive(false);
					}

					Singleton<WeaponPreview3D>.Instance.SetWeapon(curItem.number - 1, ItemState.Open);
				}
				else if (curItem.priceType == PriceType.USD)
				{
					buyButton.gameObject.SetActive(false);
					getCoinsButton.gameObject.SetActive(false);
					playButton.gameObject.SetActive(false);
					watchAdsButton.gameObject.SetActive(false);
					loadingGo.SetActive(false);
					var localizedPrice = iapManager.GetLocalizedPrice(curItem.purchaseId, false);
					if (localizedPrice != null)
					{
						buyButtonUSD.gameObject.SetActive(true);
						buyButtonUSD.GetChild(0).GetComponent<Text>().text = localizedPrice;
					}
					else
					{
						buyButtonUSD.gameObject.SetActive(false);
					}

					Singleton<WeaponPreview3D>.Instance.SetWeapon(curItem.number - 1, ItemState.Open);
				}
				break;
		}
	}

	public void VisitWeaponSite()
	{
		Application.OpenURL(curItem.site);
	}

	/// <summary>
	/// When coins reach a nonzero minCost, starts the weapons button animation and, one second
	/// later, the sign.
	/// </summary>
	public void RecalcAvailable(int coins)
	{
		if (coins >= minCost && minCost != 0f)
		{
			guiManager.WeaponsButtonAnim(true);
			StartCoroutine(SignWeaponsWithPause());
		}
	}

	private System.Collections.IEnumerator SignWeaponsWithPause()
	{
		yield return new WaitForSeconds(1f);
		guiManager.SignWeapons(true);
	}

	/// <summary>
	/// Pads price text: a trimmed string longer than one character gets two trailing spaces, and
	/// shorter text is left untouched, not even trimmed. Example: "12" becomes "12  ", while "5"
	/// stays.
	/// </summary>
	private void IncreaseText(ref Text text)
	{
		var trimmed = text.text.Trim();
		if (trimmed.Length > 1)
		{
			trimmed += "  ";
		}
		else
		{
			return;
		}

		text.text = trimmed;
	}
}
