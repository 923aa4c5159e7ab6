/*
 * Sells and delivers the game's in-app products through Unity IAP. Awake registers six weapon
 * packs, a final weapon and a no-ads item as non-consumables and four coin bundles as consumables,
 * then starts asynchronous store initialization with this object as listener. Until OnInitialized
 * stores the controller and raises the initialized flag, every purchase, restore and price call
 * returns early. Purchase methods raise a per-category flag and ask the controller to buy. The
 * store later calls ProcessPurchase or OnPurchaseFailed, which pass the result to the game, shop
 * and golden-shop components found in Awake and clear flags.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Both store handles stay null until OnInitialized, and each method that uses them checks the
    /// initialized flag first.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;

    /// <summary>
    /// Each id must match the id set up in the store. ProcessPurchase and GetLocalizedPrice compare
    /// ids ordinally, so case matters.
    /// </summary>
    private const string finalWeaponProductId = "com.velsazo.flippyknife.finalweapon";
    private const string weaponsPack1ProductId = "com.velsazo.flippyknife.weaponspack1";
    private const string weaponsPack2ProductId = "com.velsazo.flippyknife.weaponspack2";
    private const string weaponsPack3ProductId = "com.velsazo.flippyknife.weaponspack3";
    private const string weaponsPack4ProductId = "com.velsazo.flippyknife.weaponspack4";
    private const string weaponsPack5ProductId = "com.velsazo.flippyknife.weaponspack5";
    private const string weaponsPack6ProductId = "com.velsazo.flippyknife.weaponspack6";
    private const string noAdsProductId = "com.velsazo.flippyknife.noads";
    private const string coins1ProductId = "com.velsazo.flippyknife.coins0";
    private const string coins2ProductId = "com.velsazo.flippyknife.coins2";
    private const string coins3ProductId = "com.velsazo.flippyknife.coins3";
    private const string coins4ProductId = "com.velsazo.flippyknife.coins4";
    /// <summary>
    /// These are looked up once in Awake, so they must already be in the scene then, or later calls
    /// on them throw NullReferenceException.
    /// </summary>
    private GameManager gameManager;
    private ShopManager shopManager;
    private GoldenShopControl goldenShopControl;
    private GuiManager guiManager;

    /// <summary>
    /// Per-category guards stop repeated taps from starting a second store request while one is
    /// pending. OnPurchaseFailed clears the four purchase flags, and ProcessPurchase clears only
    /// the coin and pack ones.
    /// </summary>
    private bool purchaseWeaponClicked = false;
    private bool purchaseNoAdsClicked = false;
    private bool purchaseCoinsClicked = false;
    private bool purchaseWeaponsPackClicked = false;
    private bool restoreClicked = false;
    private bool initialized = false;

    private void Awake()
    {
        gameManager = FindObjectOfType<GameManager>(); 
        shopManager = FindObjectOfType<ShopManager>();
        guiManager = FindObjectOfType<GuiManager>();
        goldenShopControl = FindObjectOfType<GoldenShopControl>();
        // StandardPurchasingModule selects the store for the current platform, and the builder
        // collects the whole catalogue before Initialize.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(finalWeaponProductId, ProductType.NonConsumable);

        builder.AddProduct(weaponsPack1ProductId, ProductType.NonConsumable);
        builder.AddProduct(weaponsPack2ProductId, ProductType.NonConsumable);
        builder.AddProduct(weaponsPack3ProductId, ProductType.NonConsumable);
        builder.AddProduct(weaponsPack4ProductId, ProductType.NonConsumable);
        builder.AddProduct(weaponsPack5ProductId, ProductType.NonConsumable);
        builder.AddProduct(weaponsPack6ProductId, ProductType.NonConsumable);

        builder.AddProduct(noAdsProductId, ProductType.NonConsumable);
        // Consumables can be bought again once ProcessPurchase returns Complete. Non-consumables
        // are owned once and can be restored.
        builder.AddProduct(coins1ProductId, ProductType.Consumable);
        builder.AddProduct(coins2ProductId, ProductType.Consumable);
        builder.AddProduct(coins3ProductId, ProductType.Consumable);
        builder.AddProduct(coins4ProductId, ProductType.Consumable);

        // Initialization is asynchronous and ends in OnInitialized or OnInitializeFailed on this
        // listener, so nothing can be bought right after Awake.
        UnityPurchasing.Initialize(this, builder);

        purchaseWeaponClicked = false;
        purchaseNoAdsClicked = false;
        purchaseCoinsClicked = false;
        purchaseWeaponsPackClicked = false;
        restoreClicked = false;
    }

    // Called when Unity IAP is ready to make purchases.
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
        initialized = true;
    }

    // Called when Unity IAP encounters an unrecoverable initialization error.
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // After this, initialized stays false, so all purchase, restore and price calls keep
        // returning early.
        throw new Exception("failed InitializationFailureReason: " + error.ToString());
    }

    // Called when a purchase completes.
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("ProcessPurchase complete");
        // Dispatch is by exact product id. An id that matches no branch grants nothing here but
        // still reaches the NoAdsPurchased call below.
        if (string.Equals(e.purchasedProduct.definition.id, noAdsProductId, StringComparison.Ordinal))
        {
            gameManager.StarterPackPurchased();
        }
        else if (string.Equals(e.purchasedProduct.definition.id, finalWeaponProductId, StringComparison.Ordinal))
        {
            shopManager.FinishBuyUSD(Purchase.FantasyWeapon);
        }
        else if (string.Equals(e.purchasedProduct.definition.id, coins1ProductId, StringComparison.Ordinal))
        {
            // Each coin branch clears its flag so another bundle can be bought. The numbered
            // GoldenShopControl setters grant the contents.
            goldenShopControl.SetCoins1();
            purchaseCoinsClicked = false;
        }
        else if (string.Equals(e.purchasedProduct.definition.id, coins2ProductId, StringComparison.Ordinal))
        {
            goldenShopControl.SetCoins2();
            purchaseCoinsClicked = false;
        }
        else if (string.Equals(e.purchasedProduct.definition.id, coins3ProductId, StringComparison.Ordinal))
        {
            goldenShopControl.SetCoins3();
            purchaseCoinsClicked = false;
        }
        else if (string.Equals(e.purchasedProduct.definition.id, coins4ProductId, StringComparison.Ordinal))
        {
            goldenShopControl.SetCoins4();
            purchaseCoinsClicked = false;
        }
        else if (string.Equals(e.purchasedProduct.definition.id, weaponsPack1ProductId, StringComparison.Ordinal))
        {
            // Weapon-pack branches follow the same pattern as the coin branches, with the pack
            // flag.
            goldenShopControl.SetWeaponsPack1();
            purchaseWeaponsPackClicked = false;
        }
        else if (string.Equals(e.purchasedProduct.definition.id, weaponsPack2ProductId, StringComparison.Ordinal))
        {
            goldenShopControl.SetWeaponsPack2();
            purchaseWeaponsPackClicked = false;
        }
        else if (string.Equals(e.purchasedProduct.definition.id, weaponsPack3ProductId, StringComparison.Ordinal))
        {
            goldenShopControl.SetWeaponsPack3();
            purchaseWeaponsPackClicked = false;
        }
        else if (string.Equals(e.purchasedProduct.definition.id, weaponsPack4ProductId, StringComparison.Ordinal))
        {
            goldenShopControl.SetWeaponsPack4();
            purchaseWeaponsPackClicked = false;
        }
        else if (string.Equals(e.purchasedProduct.definition.id, weaponsPack5ProductId, StringComparison.Ordinal))
        {
            goldenShopControl.SetWeaponsPack5();
            purchaseWeaponsPackClicked = false;
        }
        else if (string.Equals(e.purchasedProduct.definition.id, weaponsPack6ProductId, StringComparison.Ordinal))
        {
            goldenShopControl.SetWeaponsPack6();
            purchaseWeaponsPackClicked = false;
        }
        // Runs for every processed purchase, whichever branch matched.
        gameManager.NoAdsPurchased();

        // Complete tells Unity IAP that the transaction is finished and should not be delivered
        // again, so all granting must happen before this return.
        return PurchaseProcessingResult.Complete;
    }

    // Called when a purchase fails.
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        // All four purchase flags are cleared before the throw so the player can try again.
        // restoreClicked is left unchanged.
        purchaseNoAdsClicked = false;
        purchaseWeaponClicked = false;
        purchaseWeaponsPackClicked = false;
        purchaseCoinsClicked = false;

        throw new Exception("failed OnPurchaseFailed: " + p.ToString());
    }

    public string GetLocalizedPrice(Purchase item, bool currencyCode = true)
    {
        string outString = string.Empty;
        string targetPack = string.Empty;

        // Returns null before initialization. An item with no case leaves targetPack empty and
        // yields an empty string, so callers can see two different "no price" values.
        if (!initialized) return null;

        switch (item)
        {
            case Purchase.FantasyWeapon:
                targetPack = finalWeaponProductId;
                break;
            case Purchase.NoAds:
                targetPack = noAdsProductId;
                break;
            case Purchase.Coins1:
                targetPack = coins1ProductId;
                break;
            case Purchase.Coins2:
                targetPack = coins2ProductId;
                break;
            case Purchase.Coins3:
                targetPack = coins3ProductId;
                break;
            case Purchase.Coins4:
                targetPack = coins4ProductId;
                break;
            case Purchase.WeaponsPack1:
                targetPack = weaponsPack1ProductId;
                break;
            case Purchase.WeaponsPack2:
                targetPack = weaponsPack2ProductId;
                break;
            case Purchase.WeaponsPack3:
                targetPack = weaponsPack3ProductId;
                break;
            case Purchase.WeaponsPack4:
                targetPack = weaponsPack4ProductId;
                break;
            case Purchase.WeaponsPack5:
                targetPack = weaponsPack5ProductId;
                break;
            case Purchase.WeaponsPack6:
                targetPack = weaponsPack6ProductId;
                break;
            default:
                break;
        }

        // The loop scans the whole catalogue without stopping, and ids are distinct, so at most
        // one entry sets outString. For example, localizedPrice 0.99 with code USD gives "0.99
        // USD", or "0.99" when currencyCode is false.
        foreach (var product in controller.products.all)
        {
            if (string.Equals(product.definition.id, targetPack, StringComparison.Ordinal))
                if (currencyCode)
                {
                    outString = string.Format("{0} {1}", product.metadata.localizedPrice, product.metadata.isoCurrencyCode);
                }
                else
                {
                    outString = string.Format("{0}", product.metadata.localizedPrice);
                }
        }

        return outString;
    }

    public void PurchaseWeapon(Purchase item)
    {
        // The flag is raised before the item is checked, and only FantasyWeapon starts a request.
        // ProcessPurchase does not clear this flag; only OnPurchaseFailed does.
        if (purchaseWeaponClicked || !initialized) return;
        purchaseWeaponClicked = true;
        if(item == Purchase.FantasyWeapon) controller.InitiatePurchase(finalWeaponProductId);
    }

    public void PurchaseNoAds()
    {
        // Also refuses when GameManager already reports no-ads as owned. This flag is likewise
        // cleared only by OnPurchaseFailed.
        if (purchaseNoAdsClicked || gameManager.IsNoAdsPurchased() || !initialized)
            return;
        purchaseNoAdsClicked = true;
        controller.InitiatePurchase(noAdsProductId);
    }

    public void PurchaseCoins(int index)
    {
        if (purchaseCoinsClicked || !initialized) return;
        purchaseCoinsClicked = true;
        // Index 1 to 4 selects the bundle. Any other index starts no request but leaves the flag
        // raised.
        switch (index)
        {
            case 1:
                controller.InitiatePurchase(coins1ProductId);
                break;
            case 2:
                controller.InitiatePurchase(coins2ProductId);
                break;
            case 3:
                controller.InitiatePurchase(coins3ProductId);
                break;
            case 4:
                controller.InitiatePurchase(coins4ProductId);
                break;
        }
    }

    public void PurchaseWeaponsPack(int index)
    {
        if (purchaseWeaponsPackClicked || !initialized) return;
        purchaseWeaponsPackClicked = true;
        // Index 1 to 6 selects the pack, with the same flag rules as PurchaseCoins.
        switch (index)
        {
            case 1:
                controller.InitiatePurchase(weaponsPack1ProductId);
                break;
            case 2:
                controller.InitiatePurchase(weaponsPack2ProductId);
                break;
            case 3:
                controller.InitiatePurchase(weaponsPack3ProductId);
                break;
            case 4:
                controller.InitiatePurchase(weaponsPack4ProductId);
                break;
            case 5:
                controller.InitiatePurchase(weaponsPack5ProductId);
                break;
            case 6:
                controller.InitiatePurchase(weaponsPack6ProductId);
                break;
        }
    }

    public void RestoreIAP()
    {
        if (restoreClicked || !initialized) return;
        restoreClicked = true;
        // Restore goes through the Apple store extension, and restored non-consumables are
        // delivered again through ProcessPurchase.
        var appleExtensions = extensions.GetExtension<IAppleExtensions>();
        appleExtensions.RestoreTransactions((result) =>
        {
            // On success restoreClicked stays true, so later restore calls are ignored. On failure
            // it is cleared so the player can retry.
            if (result)
            {
                guiManager.RestoreComplete();
            }
            else
            {
                restoreClicked = false;
            }
        });
    }

    private bool CheckReceipt(string productId)
    {
        // productId is not read, and the result is always true.
        bool validPurchase = true; // Presume valid for platforms with no R.V.

        return validPurchase;
    }
}
