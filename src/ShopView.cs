/*
 * Shop screen that lists each fighter whose config unlock_price is nonzero and lets the player
 * unlock it. Setup shows the zeni and diamond totals, and InitShopItem builds the list once,
 * choosing per record between a link to the in-app store (negative price), an ad-watching button,
 * or a currency purchase behind a yes/no dialog. UnlocFighter spends the price through
 * DataManager, refreshes the totals and marks the matching item unlocked. PreWalkIn calls Refresh,
 * which updates unlocked marks and remaining ad counts on the existing items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopView : View
{
	public Text zenie;
	public Text diamond;
	public Transform itemListRoot;
	public GameObject shopItem;
	/// <summary>
	/// Null until the first Setup. Items follow config order, with zero-price fighters left out.
	/// </summary>
	private List<ShopItem> shopItemList;

	#region Override
	public override void Setup(ViewParams viewParams)
	{
		zenie.text = string.Format("x{0}", SingletonMono<DataManager>.I.zeni);
		diamond.text = string.Format("x{0}", SingletonMono<DataManager>.I.diamond);
		InitShopItem();
	}

	public override bool PreWalkIn()
	{
		SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.SHOP);
		Refresh();
		return base.PreWalkIn();
	}

	public override void WalkedIn()
	{
		SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.ARCADE);
		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(null);
	}

	public override void WalkedOut()
	{
		SingletonMono<AudioManager>.I.StopMusic();
	}

	public override void Refresh()
	{
		if (shopItemList == null) return;

		List<ConfigFighterRecord> fighterDataList = ConfigDataManager.configFighter.records;
		for (int i = 0; i < fighterDataList.Count; i++)
		{
			if (fighterDataList[i].unlock_price == 0) continue;

			if (SingletonMono<DataManager>.I.IsUnlockCharacter(fighterDataList[i].name))
			{
				// The i - 4 offset maps a record to its item. It matches InitShopItem's order only
				// when the zero-price records are exactly the first four.
				shopItemList[i - 4].SetUnlocked(true);
			}
			else if(fighterDataList[i].price_type == CurrencyType.ADS) 
			{
				// Ad progress is stored per fighter, and only VEGETA and GOKU_SSJ3 have counters;
				// any other ad-priced fighter counts 0 watched.
				int adsWatched = 0;
				if (fighterDataList[i].name == "VEGETA")
					adsWatched = SingletonMono<DataManager>.I.saveData.vegetaAdsWatched;
				else if (fighterDataList[i].name == "GOKU_SSJ3")
					adsWatched = SingletonMono<DataManager>.I.saveData.ssj3AdsWatched;

				// Shows the ads still needed: a price of 5 with 2 watched shows 3.
				shopItemList[i - 4].SetPrice(fighterDataList[i].price_type, fighterDataList[i].unlock_price - adsWatched);
			}
		}
	}

	private void InitShopItem()
	{
		// Items are built only once, so later Setup calls keep the same objects and rely on
		// Refresh for updates.
		if (shopItemList != null) return;

		shopItemList = new List<ShopItem>();
		List<ConfigFighterRecord> fighterDataList = ConfigDataManager.configFighter.records;
		int len = fighterDataList.Count;
		for (int i = 0; i < len; i++)
		{
			if (fighterDataList[i].unlock_price == 0) continue;

			// A fresh copy per iteration, so each click handler captures its own fighter index
			// rather than the shared loop variable's final value.
			int fighterIndex = i;
			GameObject itemObj = Instantiate(shopItem);
			itemObj.transform.SetParent(itemListRoot);
			itemObj.transform.localScale = Vector3.one;
			ShopItem item = itemObj.GetComponent<ShopItem>();
			item.IMG_FIGHTER.sprite = Resources.Load<Sprite>(string.Format("UI/Intro/{0}", fighterDataList[i].image));
			item.fighterIndex = fighterIndex;
			if (!SingletonMono<DataManager>.I.IsUnlockCharacter(fighterDataList[i].name))
			{
				// A negative price means the fighter cannot be bought here; the item only offers a
				// link to the in-app store view.
				if (fighterDataList[i].unlock_price < 0)
				{
					item.BTN_UNLOCK.gameObject.SetActive(false);
					item.OBJ_UNLOCKED.SetActive(false);
					item.OBJ_GOTOSTORE.SetActive(true);
					item.OBJ_GOTOSTORE.GetComponent<Button>().onClick.RemoveAllListeners();
					item.OBJ_GOTOSTORE.GetComponent<Button>().onClick.AddListener(delegate
					{
						SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
						SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate {
							ViewManager.SwitchView(ViewIndex.IAPShopView);
						});
					});
				}
				else if (fighterDataList[i].price_type == CurrencyType.ADS)
				{
					item.BTN_UNLOCK.gameObject.SetActive(true);
					item.BTN_UNLOCK.image.color = Color.red;
					item.OBJ_UNLOCKED.SetActive(false);
					item.OBJ_GOTOSTORE.SetActive(false);
					int adsWatched = 0;
					// fighterName and price are copied for the ad callback, which runs after the
					// loop has moved on.
					string fighterName = fighterDataList[i].name;
					int price = fighterDataList[i].unlock_price;
					if (fighterDataList[i].name == "VEGETA")
						adsWatched = SingletonMono<DataManager>.I.saveData.vegetaAdsWatched;
					else if (fighterDataList[i].name == "GOKU_SSJ3")
						adsWatched = SingletonMono<DataManager>.I.saveData.ssj3AdsWatched;

					item.BTN_UNLOCK.onClick.RemoveAllListeners();
					item.BTN_UNLOCK.onClick.AddListener(delegate
					{
						// No ad is offered when none is available, or once 10 reward videos have
						// been counted in save data; a message dialog is shown instead.
						if (!SingletonMono<AdsManager>.I.IsVideoAvaiable()
							|| SingletonMono<DataManager>.I.saveData.rewardVideoView >= 10)
						{
							MessageDialogParams param = new MessageDialogParams
							{
								msg = "现在没有广告可看！等下再来吧！"
							};
							DialogManager.Show(DialogIndex.MessageDialog, param);
							
						}
						else 
						{
							SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_START", "placement", "3");
							SingletonMono<AdsManager>.I.ShowVideo(delegate(AdsManager.AdsVideoEndError error)
							{
								// Only a video that ends without error counts. It adds to the
								// global reward counter and to the fighter's own counter, unlocks
								// the fighter once that counter reaches the price, then saves and
								// refreshes so the remaining count updates.
								if (error == AdsManager.AdsVideoEndError.None)
								{
									SingletonMono<DataManager>.I.saveData.rewardVideoView++;
									SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_DONE", "placement", "3");
									if (fighterName == "VEGETA")
									{
										SingletonMono<DataManager>.I.saveData.vegetaAdsWatched++;
										if (SingletonMono<DataManager>.I.saveData.vegetaAdsWatched >= price)
										{
											UnlocFighter(fighterIndex);
										}
									}
									else if (fighterName == "GOKU_SSJ3")
									{
										SingletonMono<DataManager>.I.saveData.ssj3AdsWatched++;
										if (SingletonMono<DataManager>.I.saveData.ssj3AdsWatched >= price)
										{
											UnlocFighter(fighterIndex);
										}
	
									}
									SingletonMono<DataManager>.I.SaveGameData();
									ViewManager.RefreshView();
								}
							});
						}
					});
					item.SetPrice(fighterDataList[i].price_type, fighterDataList[i].unlock_price - adsWatched);

					// A fighter whose saved ad count already reaches the price is unlocked while
					// the list is being built.
					if (adsWatched >= price)
					{
						UnlocFighter(fighterIndex);
					}
				}
				else
				{
					item.BTN_UNLOCK.gameObject.SetActive(true);
					item.OBJ_UNLOCKED.SetActive(false);
					item.OBJ_GOTOSTORE.SetActive(false);
					item.BTN_UNLOCK.onClick.RemoveAllListeners();
					item.BTN_UNLOCK.onClick.AddListener(delegate
					{
						SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
						YesNoDialogParams param = new YesNoDialogParams();
						// Confirming the dialog calls UnlocFighter, which still checks the balance
						// before spending.
						param.OnYesOption = delegate
						{
							UnlocFighter(fighterIndex);
						};
						param.msg = string.Format("确定购买{0}?", fighterDataList[fighterIndex].name);
						DialogManager.Show(DialogIndex.YesNoDialog, param);
					});
					item.SetPrice(fighterDataList[i].price_type, fighterDataList[i].unlock_price);
				}
			}
			else
			{
				// Already-unlocked fighters get no click handler and show only the unlocked
				// marker.
				item.SetUnlocked(true);
			}
			
			shopItemList.Add(item);
		}
	}
	#endregion

	#region Button handle
	public void OnIAP()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate {
			ViewManager.SwitchView(ViewIndex.IAPShopView);
		});
	}

	public void OnBack()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate {
			ViewManager.BackEmptyWithView(ViewIndex.MenuView);
		});
	}
	#endregion

	private void UnlocFighter(int fighterIndex)
	{
		ConfigFighterRecord record = ConfigDataManager.configFighter.records[fighterIndex];
		// ADS-priced fighters pass unconditionally because their ads are counted before this is
		// called. Currency fighters need a balance at least equal to unlock_price, e.g. 500 zeni
		// for a price of 500.
		if ((record.price_type == CurrencyType.ZENIE && SingletonMono<DataManager>.I.zeni >= record.unlock_price)
			|| (record.price_type == CurrencyType.DIAMOND && SingletonMono<DataManager>.I.diamond >= record.unlock_price)
			|| record.price_type == CurrencyType.ADS)
		{
			SingletonMono<DataManager>.I.UnlockNewCharacter(record.price_type, record.unlock_price, record.name);
			zenie.text = string.Format("x{0}", SingletonMono<DataManager>.I.zeni);
			diamond.text = string.Format("x{0}", SingletonMono<DataManager>.I.diamond);

			int len = shopItemList.Count;
			for (int i = 0; i < len; i++)
			{
				// Matched by stored config index rather than list position, since zero-price
				// fighters have no item.
				if (shopItemList[i].fighterIndex == fighterIndex)
				{
					shopItemList[i].SetUnlocked(true);
				}
			}
			MessageDialogParams param = new MessageDialogParams
			{
				msg = "已解锁新角色！！"
			};
			DialogManager.Show(DialogIndex.MessageDialog, param);
		}
		else
		{
			MessageDialogParams param = new MessageDialogParams
			{
				msg = "没有足够的资源来解锁！！"
			};
			DialogManager.Show(DialogIndex.MessageDialog, param);
		}
	}
}
