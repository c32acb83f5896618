/*
 * Tests the fighter shop, the in-app store, pack grants, purchases pending at startup and the ad
 * manager on the shared GameTest host. Unlocks are bought through the shop tiles and confirmed in
 * the shared yes/no dialog. Restart then checks that the coins, gems, unlocks and purchase counts
 * were saved. Purchases succeed only after the test sets OpenIAB.paid.
 */
using OnePF;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
	static YesNoDialog YesNo => (YesNoDialog)I<DialogManager>().dialogs[(int)DialogIndex.YesNoDialog];

	/// <summary>
	/// The shop's tile of a fighter record: the four free fighters have none.
	/// </summary>
	static ShopItem Tile(int fighter) => View<ShopView>().itemListRoot.GetChild(fighter - 4).GetComponent<ShopItem>();

	static bool Unlocked(string name) => I<DataManager>().IsUnlockCharacter(name);

	[Fact]
	public void ShopListsPaidFightersAndUnlocksThemByCoinsAndGems()
	{
		Save.zeni = 300;
		Save.diamond = 60;
		View<MenuView>().OnShop();
		Run();
		// The 15 tiles cover fighter records 4 to 18.
		Assert.Equal(15, View<ShopView>().itemListRoot.childCount);
		Assert.Equal("x300", Tile(5).LBL_PRICE.text);
		Assert.True(Tile(5).IMG_ZENIE.gameObject.activeSelf);
		Assert.Equal("3 ads", Tile(10).LBL_PRICE.text);
		Assert.False(Tile(4).BTN_UNLOCK.gameObject.activeSelf);

		// With 300 coins and 60 gems, tile 6 cannot be afforded. Tile 5 costs all 300 coins,
		// leaving x0, and tile 7 costs 50 gems, leaving x10.
		Tile(6).BTN_UNLOCK.onClick.Invoke();
		YesNo.OnYes();
		Assert.Equal("没有足够的资源来解锁！！", Message);
		Assert.False(Unlocked("GOKU"));
		Tile(5).BTN_UNLOCK.onClick.Invoke();
		Assert.Equal("确定购买KRILLIN?", YesNo.LBL_MSG.text);
		YesNo.OnYes();
		Assert.Equal("已解锁新角色！！", Message);
		Assert.Equal("x0", View<ShopView>().zenie.text);
		Assert.True(Tile(5).OBJ_UNLOCKED.activeSelf);
		Tile(7).BTN_UNLOCK.onClick.Invoke();
		YesNo.OnYes();
		Assert.Equal("x10", View<ShopView>().diamond.text);
		// Child 1 is tile 5, which is unlocked now, so pressing it opens no confirmation.
		Act("ShopView/itemListRoot/1/BTN_UNLOCK");
		Assert.False(IsOpen(DialogIndex.YesNoDialog));

		Restart();
		Assert.True(Unlocked("KRILLIN") && Unlocked("PICCOLO"));
		Assert.Equal((0, 10), (Save.zeni, Save.diamond));
	}

	[Fact]
	public void StoreOnlyFighterLinksToTheInAppShop()
	{
		Enter(ViewIndex.ShopView);
		Tile(4).OBJ_GOTOSTORE.GetComponent<Button>().onClick.Invoke();
		Run();
		Assert.Equal("IAPShopView", Shown);
		Act("IAPShopView/BTN_BACK");
		Run();
		Assert.Equal("ShopView", Shown);
	}

	[Fact]
	public void AdPricedFighterUnlocksAfterEnoughVideos()
	{
		Enter(ViewIndex.ShopView);
		Tile(10).BTN_UNLOCK.onClick.Invoke();
		// With no video loaded, the press shows a message. After RequestVideo each press counts
		// one view, and the price drops from 3 to 1 after two presses.
		Assert.Equal("现在没有广告可看！等下再来吧！", Message);
		I<AdsManager>().RequestVideo();
		Tile(10).BTN_UNLOCK.onClick.Invoke();
		Tile(10).BTN_UNLOCK.onClick.Invoke();
		Assert.Equal("1 ads", Tile(10).LBL_PRICE.text);
		Assert.False(Unlocked("VEGETA"));
		Tile(10).BTN_UNLOCK.onClick.Invoke();
		Assert.True(Unlocked("VEGETA"));
		Assert.True(Tile(10).OBJ_UNLOCKED.activeSelf);
		// Watching ads here unlocks the fighter without paying coins.
		Assert.Equal((3, 3, 0), (Save.vegetaAdsWatched, Save.rewardVideoView, Save.zeni));
	}

	[Fact]
	public void UnpaidPurchaseFailsCleanlyAndThePaidOneGetsTheFirstPurchaseBonus()
	{
		View<MenuView>().OnStarterPack();
		// Without payment the buy dialog closes and nothing is granted or recorded.
		Act("BuyStarterPackDialog/BTN_BUY");
		Assert.False(IsOpen(DialogIndex.BuyStarterPackDialog));
		Assert.Equal((0, 0), (Save.zeni, Save.diamond));
		Assert.Empty(Save.iapPurchased);
		OpenIAB.paid = true;
		Enter(ViewIndex.IAPShopView);
		Act("IAPShopView/BTN_BUY_0");
		Assert.Equal(60, Save.diamond);
		Assert.Equal("x60", ((BuyDiamondDialog)I<DialogManager>().dialogs[(int)DialogIndex.BuyDiamondDialog]).LBL_DIAMOND.text);
		// The same pack adds only 40 the second time, so the first grant of 60 includes the
		// first-purchase bonus.
		I<ShopManager>().BuyZaldeVexPack(0);
		Assert.Equal(100, Save.diamond);
	}

	[Fact]
	public void PacksGrantTheirContents()
	{
		OpenIAB.paid = true;
		// Pack 6 grants 50 coins, 50 gems and a fighter, and it hides the menu's starter pack
		// button.
		I<ShopManager>().BuyZaldeVexPack(6);
		Assert.Equal((50, 50), (Save.zeni, Save.diamond));
		Assert.True(Unlocked("TRUNKS_TEEN"));
		Assert.Equal("初始包1购买成功", Message);
		Assert.False(View<MenuView>().BTN_STARTER_PACK.gameObject.activeSelf);
		I<ShopManager>().BuyZaldeVexPack(7);
		Assert.True(Save.buffgold);
		I<ShopManager>().BuyZaldeVexPack(10);
		Assert.All(new[] { "KRILLIN", "GOKU", "PICCOLO", "FRIEZA", "JAKE" }, name => Assert.True(Unlocked(name)));
		I<ShopManager>().BuyZaldeVexPack(9);
		Assert.All(new[] { "ANDROID_18", "PERFECT_CELL", "BUU", "GOHAN_KID", "GOHAN_ULTIMATE", "GOGETA", "VEGITO" }, name => Assert.True(Unlocked(name)));
		Assert.Equal("连击包2购买成功", Message);
		Assert.True(Save.isUnlockAds);
		Restart();
		Assert.Equal(1, Save.iapPurchased["com.dragon.combo10.7"]);
	}

	[Fact]
	public void APurchaseLeftInTheStoreIsGrantedAndConsumedAtTheNextStart()
	{
		Host.Clear();
		OpenIAB.paid = true;
		OpenIAB.purchaseProduct(ShopManager.ZaldeVex_BuffGoldPack);
		// The first restart grants the pending purchase. The count of 1 after a second restart
		// shows it was consumed and not granted twice.
		Restart();
		Assert.True(Save.buffgold);
		Restart();
		Assert.Equal(1, Save.iapPurchased[ShopManager.ZaldeVex_BuffGoldPack]);
	}

	[Fact]
	public void AdsAreRequestedShownAndRefilled()
	{
		AdsManager ads = I<AdsManager>();
		Application.internetReachability = NetworkReachability.NotReachable;
		// Without a network the request loads nothing. Registering the callback once the network
		// is back reports availability at once.
		ads.RequestVideo();
		Assert.False(ads.IsVideoAvaiable());
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		bool available = false;
		ads.RegisterAdsAvailableCallback(result => available = result);
		Assert.True(available && ads.IsVideoAvaiable());
		AdsManager.AdsVideoEndError end = AdsManager.AdsVideoEndError.UserCancel;
		Assert.True(ads.ShowVideo(error => end = error));
		Assert.Equal(AdsManager.AdsVideoEndError.None, end);
		// A video is available again right after one has been shown.
		Assert.True(ads.IsVideoAvaiable());

		Assert.False(ads.IsInterstitialAvaiable());
		// Interstitials become available only after 10 seconds of run time, and only one can be
		// shown before the next loads.
		Run(10);
		Assert.True(ads.ShowInterstitial());
		Assert.False(ads.ShowInterstitial());
	}
}
