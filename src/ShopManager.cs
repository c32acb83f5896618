/*
 * Sells in-app packs through OpenIAB and applies their rewards to the saved game. Start maps each
 * SKU in ZaldeVexPack to the Google store and initialises OpenIAB. Once billing is reported as
 * supported, the inventory is queried, and any pack still owned is granted and consumed.
 * BuyZaldeVexPack starts a purchase and uses _processingPayment to block further buys until a
 * success or failure handler clears it. A success grants the reward, shows a dialog, counts the
 * purchase in saveData.iapPurchased and saves. Handlers are attached in OnEnable and detached in
 * OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using OnePF;
using UnityEngine.UI;

public class ShopManager : SingletonMono<ShopManager>
{
    //ZaldeVex Packs
    public static readonly string[] ZaldeVexPack = {
            "com.dragon.tinydiamond",
            "com.dragon.littlediamond",
            "com.dragon.mediumdiamond",
            "com.dragon.bigdiamond",
            "com.dragon.superbigdiamond",
            "com.dragon.hugediamond",
            "com.dragon.starterpack",
            "com.dragon.goldbuff",
            "com.dragon.combo5.5",
            "com.dragon.combo10.7",
            "com.dragon.combo1.5",
            "com.dragon.combo1.7",
        };
    /// <summary>
    /// The six diamond packs must stay first in ZaldeVexPack, in this order, because the reward
    /// table in OnConsumePurchaseSucceeded is indexed by array position. Each constant must also
    /// equal its array entry for the switch to match.
    /// </summary>
    public const string ZaldeVex_DiamondPack_1 = "com.dragon.tinydiamond";
    public const string ZaldeVex_DiamondPack_2 = "com.dragon.littlediamond";
    public const string ZaldeVex_DiamondPack_3 = "com.dragon.mediumdiamond";
    public const string ZaldeVex_DiamondPack_4 = "com.dragon.bigdiamond";
    public const string ZaldeVex_DiamondPack_5 = "com.dragon.superbigdiamond";
    public const string ZaldeVex_DiamondPack_6 = "com.dragon.hugediamond";

    public const string ZaldeVex_StarterPack_1 = "com.dragon.starterpack";
    public const string ZaldeVex_BuffGoldPack = "com.dragon.goldbuff";
    public const string ZaldeVex_ComboPack_1 = "com.dragon.combo5.5";
    public const string ZaldeVex_ComboPack_2 = "com.dragon.combo10.7";
    public const string ZaldeVex_PoorComboPack_1 = "com.dragon.combo1.5";
    public const string ZaldeVex_PoorComboPack_2 = "com.dragon.combo1.7";



    private const string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    /// <summary>
    /// Set from a purchase request until the purchase ends. BuyZaldeVexPack ignores calls while it
    /// is set.
    /// </summary>
    private bool _processingPayment;
    /// <summary>
    /// The last inventory from a successful query.
    /// </summary>
    private Inventory inventory_;

    private static int[] ZeniePack = { 400, 1000 };

    private static Dictionary<string, int> dg;

    private void OnEnable()
    {
        OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
        OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;
        OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
        OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
        OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceded;
        OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
        OpenIABEventManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
        OpenIABEventManager.transactionRestoredEvent += OnTransactionRestored;
        OpenIABEventManager.restoreSucceededEvent += OnRestoreSucceeded;
        OpenIABEventManager.restoreFailedEvent += OnRestoreFailed;

    }

    void Start()
    {
        // Keeps the object across scene loads so the purchase handlers stay attached.
        GameObject.DontDestroyOnLoad(this);

        for (int i = 0; i < ZaldeVexPack.Length; i++)
        {
            // Each SKU maps to the same name in the Google store.
            OpenIAB.mapSku(ZaldeVexPack[i], OpenIAB_Android.STORE_GOOGLE, ZaldeVexPack[i]);
        }


        Options options = new Options();
        options.checkInventory = false;
        options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        // store key is required for android.
        options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, publicKey);
        OpenIAB.init(options);
    }

    private void OnDisable()
    {
        // Remove all event handlers
        OpenIABEventManager.billingSupportedEvent -= OnBillingSupported;
        OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;
        OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
        OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
        OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceded;
        OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
        OpenIABEventManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;
        OpenIABEventManager.transactionRestoredEvent -= OnTransactionRestored;
        OpenIABEventManager.restoreSucceededEvent -= OnRestoreSucceeded;
        OpenIABEventManager.restoreFailedEvent -= OnRestoreFailed;
    }

    bool VerifyDeveloperPayload(string developerPayload)
    {
        return true;
    }

    void OnBillingSupported()
    {
        // The inventory is queried only after billing support is confirmed, and the result goes to
        // OnQueryInventorySucceeded.
        OpenIAB.queryInventory(ZaldeVexPack);
    }

    void OnBillingNotSupported(string error)
    {
    }

    // when we've finished querying for inventory: consume any pack still owned
    void OnQueryInventorySucceeded(Inventory inventory)
    {
        inventory_ = inventory;

        for (int i = 0; i < ZaldeVexPack.Length; i++)
        {
            // An owned pack was bought but not yet consumed. Its reward is granted first and
            // consumeProduct runs after, which also clears _processingPayment.
            if (inventory.HasPurchase(ZaldeVexPack[i]))
            {
                Purchase p = inventory.GetPurchase(ZaldeVexPack[i]);
                if (p != null)
                {
                    OnConsumePurchaseSucceeded(p);
                    OpenIAB.consumeProduct(p);
                }

            }
        }

        ViewManager.RefreshView();
    }

    void OnQueryInventoryFailed(string error)
    {
    }


    /// <summary>
    /// packIndex indexes ZaldeVexPack, 0 to 11. An index outside that range throws at the tracking
    /// call, before the flag is set.
    /// </summary>
    public void BuyZaldeVexPack(int packIndex)
    {
        if (_processingPayment)
        {
            return;
        }

        SingletonMono<TrackingManager>.I.TrackEvent("CLICK_IAP", "package", ZaldeVexPack[packIndex]);

        // The flag is set before purchaseProduct, so a second tap while the store dialog is open
        // is ignored.
        _processingPayment = true;
        OpenIAB.purchaseProduct(ZaldeVexPack[packIndex]);
    }


    // handle payment success
    void OnPurchaseSucceded(Purchase purchase)
    {
        if (!this.VerifyDeveloperPayload(purchase.DeveloperPayload))
        {
            return;
        }

        // OnConsumePurchaseSucceeded isn't attached to any consume event. It is called directly on
        // purchase success and grants the reward before consumeProduct runs.
        this.OnConsumePurchaseSucceeded(purchase);
        OpenIAB.consumeProduct(purchase);
    }
    // handle payment failure
    void OnPurchaseFailed(int errorCode, string error)
    {
        _processingPayment = false;
    }

    /// <summary>
    /// Finds the SKU in ZaldeVexPack, grants that pack's reward, counts it and saves. An SKU
    /// missing from the list grants nothing but still clears _processingPayment and refreshes the
    /// view.
    /// </summary>
    void OnConsumePurchaseSucceeded(Purchase purchase)
    {
        for (int i = 0; i < ZaldeVexPack.Length; i++)
        {
            if (purchase.Sku == ZaldeVexPack[i])
            {
                var iapPurchased = SingletonMono<DataManager>.I.saveData.iapPurchased;
                if (!iapPurchased.ContainsKey(ZaldeVexPack[i]))
                {
                    // The first purchase of a SKU creates its counter at 0, so the increment below
                    // works.
                    iapPurchased[ZaldeVexPack[i]] = 0;
                }

                // Buying any listed pack sets isUnlockAds.
                SingletonMono<DataManager>.I.saveData.isUnlockAds = true;

                switch (ZaldeVexPack[i])
                {
                case ZaldeVex_DiamondPack_1:
                case ZaldeVex_DiamondPack_2:
                case ZaldeVex_DiamondPack_3:
                case ZaldeVex_DiamondPack_4:
                case ZaldeVex_DiamondPack_5:
                case ZaldeVex_DiamondPack_6:
                    // For example, i = 2 gives 400 diamonds. With the first-purchase bonus it adds
                    // 400 / 2 = 200, for 600. Integer division halves the amount, so 150 becomes
                    // 150 + 75 = 225.
                    int[] diamonds = { 40, 150, 400, 1000, 3000, 7000 };
                    int dia = diamonds[i];
                    if (SingletonMono<DataManager>.I.hasFirstPurchaseBonus)
                    {
                        dia += diamonds[i] / 2;
                    }
                    SingletonMono<DataManager>.I.saveData.diamond += dia;

                    DialogManager.Show(DialogIndex.BuyDiamondDialog, new BuyDiamondDialogParams()
                        {
                            diamond = dia,
                        });
                    break;
                case ZaldeVex_StarterPack_1:
                    SingletonMono<DataManager>.I.saveData.zeni += 50;
                    SingletonMono<DataManager>.I.saveData.diamond += 50;
                    // Each unlock is checked first, so a character already owned isn't unlocked
                    // again.
                    if (!SingletonMono<DataManager>.I.IsUnlockCharacter("TRUNKS_TEEN"))
                    {
                        SingletonMono<DataManager>.I.saveData.UnlockNewCharacter("TRUNKS_TEEN");
                    }
                    DialogManager.Show(DialogIndex.MessageDialog, new MessageDialogParams()
                        {
                            msg = "初始包1购买成功",
                        }
                    );
                    break;
                case ZaldeVex_BuffGoldPack:
                    SingletonMono<DataManager>.I.saveData.buffgold = true;
                    DialogManager.Show(DialogIndex.MessageDialog, new MessageDialogParams()
                        {
                            msg = "Buff Win Gold购买成功",
                        }
                    );
                    break;
                // Each poor combo pack grants the same characters as its matching combo pack.
                case ZaldeVex_PoorComboPack_1:
                case ZaldeVex_ComboPack_1:
                    if (!SingletonMono<DataManager>.I.IsUnlockCharacter("KRILLIN")) SingletonMono<DataManager>.I.saveData.UnlockNewCharacter("KRILLIN");
                    if (!SingletonMono<DataManager>.I.IsUnlockCharacter("GOKU")) SingletonMono<DataManager>.I.saveData.UnlockNewCharacter("GOKU");
                    if (!SingletonMono<DataManager>.I.IsUnlockCharacter("PICCOLO")) SingletonMono<DataManager>.I.saveData.UnlockNewCharacter("PICCOLO");
                    if (!SingletonMono<DataManager>.I.IsUnlockCharacter("FRIEZA")) SingletonMono<DataManager>.I.saveData.UnlockNewCharacter("FRIEZA");
                    if (!SingletonMono<DataManager>.I.IsUnlockCharacter("JAKE")) SingletonMono<DataManager>.I.saveData.UnlockNewCharacter("JAKE");
                    DialogManager.Show(DialogIndex.MessageDialog, new MessageDialogParams()
                          {
                              msg = "连击包1购买成功",
                          }
                    );
                    break;
                case ZaldeVex_PoorComboPack_2:
                case ZaldeVex_ComboPack_2:
                    if (!SingletonMono<DataManager>.I.IsUnlockCharacter("ANDROID_18")) SingletonMono<DataManager>.I.saveData.UnlockNewCharacter("ANDROID_18");
                    if (!SingletonMono<DataManager>.I.IsUnlockCharacter("PERFECT_CELL")) SingletonMono<DataManager>.I.saveData.UnlockNewCharacter("PERFECT_CELL");
                    if (!SingletonMono<DataManager>.I.IsUnlockCharacter("BUU")) SingletonMono<DataManager>.I.saveData.UnlockNewCharacter("BUU");
                    if (!SingletonMono<DataManager>.I.IsUnlockCharacter("GOHAN_KID")) SingletonMono<DataManager>.I.saveData.UnlockNewCharacter("GOHAN_KID");
                    if (!SingletonMono<DataManager>.I.IsUnlockCharacter("GOHAN_ULTIMATE")) SingletonMono<DataManager>.I.saveData.UnlockNewCharacter("GOHAN_ULTIMATE");
                    if (!SingletonMono<DataManager>.I.IsUnlockCharacter("GOGETA")) SingletonMono<DataManager>.I.saveData.UnlockNewCharacter("GOGETA");
                    if (!SingletonMono<DataManager>.I.IsUnlockCharacter("VEGITO")) SingletonMono<DataManager>.I.saveData.UnlockNewCharacter("VEGITO");
                    DialogManager.Show(DialogIndex.MessageDialog, new MessageDialogParams()
                          {
                              msg = "连击包2购买成功",
                          }
                    );
                    break;
                }
                // Runs after every recognised pack's reward: it tracks the buy, increments the
                // counter and saves, and the break then ends the SKU search.
                SingletonMono<TrackingManager>.I.TrackEvent("BUY_IAP", "package", ZaldeVexPack[i]);
                iapPurchased[ZaldeVexPack[i]]++;
                SingletonMono<DataManager>.I.SaveGameData();
                break;
            }
        }

        // Cleared even when the SKU matched nothing, so buying can resume.
        _processingPayment = false;
        ViewManager.RefreshView();
    }

    void OnConsumePurchaseFailed(string error)
    {
        // A failed consume also ends the payment.
        _processingPayment = false;
    }

    void OnTransactionRestored(string sku)
    {

    }

    void OnRestoreSucceeded()
    {
        
    }

    void OnRestoreFailed(string error)
    {
        
    }

    void OnRemoveAdsSuccess()
    {
        SingletonMono<DataManager>.I.UnlockAds();
        ViewManager.RefreshView();
        DialogManager.Show(DialogIndex.MessageDialog, new MessageDialogParams() { msg = "广告已移除"});
    }
}
