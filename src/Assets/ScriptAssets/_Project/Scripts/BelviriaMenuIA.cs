using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BelviriaMenuIA : BelviriaMenu {

	public ScrollRect iapScrollRect;

	/// <summary>
	/// Filled by index from itemIds, itemRewards and itemUSD, so it needs at least itemIds.Length
	/// entries in the same order.
	/// </summary>
	[Header("==== IAP Object ====")] public BelviriaInAppPurchaseList[] allPurchaseList;
	[Header("==== Watch Ads Button ====")]
	public Button watchAdsBtn;
	[Header("==== Hints Button ====")]
	public Button hintCoinsBtn;
	[Header("==== ScrollBar Images ====")]
	public CanvasGroup scrollBarCG;
	
	private BelviriaInAppPurchaseList selectedInAppList = null;
	public Text totalCoinText;
	private bool IsProductAdded;
	public BelviriaMenuShop menuShop;
	
	// List of Product to Add //
	// ...if you want to add more product, just add the SKU here
	// ...textureID is optional
	
	// ********** adjust with all your In App Purchase Product ID (SKU)
	private string[] itemIds = 
    {
	    "com.dradatec.cuteforager.typea", 
	    "com.dradatec.cuteforager.typeb", 
	    "com.dradatec.cuteforager.typec", 
	    "com.dradatec.cuteforager.typed",
	    
	    // ... add more hint in here
	    "com.dradatec.cuteforager.hinta",
	    "com.dradatec.cuteforager.hintb",
	    "com.dradatec.cuteforager.hintc",
	    "com.dradatec.cuteforager.hintd"
    };
	
	// ********** adjust with all your In App Purchase list and name (please keep order)
	private int[] itemRewards = 
    {
		12000, // 12,000 coins
		25000, // 25,000 coins
		60000,  // 60,000 coins 
		145000,
	    
        // ... change all frame number based on hint packages
	    3, 7, 16, 37
    }; 
    
    /// <summary>
    /// Parallel to itemIds and itemRewards. For example, index 4 is the first hint pack: 3 hints at
    /// 0.99 USD.
    /// </summary>
    private float[] itemUSD =
    {
        0.99f,
        1.99f,
        4.99f,  
        9.99f,
        0.99f,   
        1.99f,   
        4.99f,    
        9.99f
    };

	[Header("==== Hints Coins (1) ====")]
	public int hintCoin1Price = 15000;
	public int hintCoin1Bonus = 3;
	
	// mengisi harga secara dinamis
	public override void Init ()
	{
		// call base
		base.Init ();
		
		// A 15 second timer follows. If BillingConnected does not cancel it in time,
		// ConnectionFailed shows the error instead.
		BelviriaDialogController.core.AddDialog(BelviriaDialogType.LOADING, string.Empty, "Please Wait\nConnecting to the Store...", BelviriaDialogController.OK, null);

		// menambahkan waktu tunggu
		this.Invoke("ConnectionFailed", 15);
		
		// periksa apakah sudah melakukan pengisian item
		if (IsProductAdded == false)
		{
			// lock produc adder
			IsProductAdded = true;
			
			// IsProductAdded keeps this loop to one run per instance, so re-entering Init never
			// registers a SKU twice.
			int count = itemIds.Length;
			for (int i = 0; i < count; i++)
			{
				// set purchase list information
				allPurchaseList[i].id = itemIds[i];
				allPurchaseList[i].SetReward(itemRewards[i]);
                allPurchaseList[i].usdPrice = itemUSD[i];

				// adding product into In-App Manager
                // jangan di Add product lebih dari sekali
                BelviriaServiceBilling.core.AddProduct(itemIds[i]);
			}
		}

		// set hint price from item price
		BelviriaInAppPurchaseList autoLoadHint = hintCoinsBtn.GetComponent<BelviriaInAppPurchaseList>();
		if (autoLoadHint != null)
		{
			autoLoadHint.nameText.text = this.hintCoin1Bonus + " Hints";
			autoLoadHint.priceText.text = this.hintCoin1Price + " Coins";
		}

		// menghubungkan ke server
		BelviriaServiceBilling.core.Activate(this.BillingConnected);
	}

	// mencari item berdasarkan sku
	private BelviriaInAppPurchaseList GetPurchaseListBySKU (string sku)
	{
		int count = allPurchaseList.Length;
		for (int i = 0; i < count; i++)
		{
			if (allPurchaseList[i].id == sku)
			{
				return allPurchaseList[i];
			}
		}

		// jika tidak ditemukan data
		return null;
	}

	public void Activate (GameObject lastActivateGO, bool iaHints = false)
	{
		scrollBarCG.alpha = 0;
		if (DOTween.IsTweening(scrollBarCG)) DOTween.Kill(scrollBarCG);

		// Until billing has connected, the products stay hidden. RefreshProduct shows them later.
		if (IsInited == false) 
		{
			// tombol always ads
			this.AnimateWatchAdsButton();

			// nonaktifkan 
			this.HideProduct();
		}
		else
		{
			// animasikan muncul semua item
			this.AnimateAllItem();
		}

		// call base
		base.Activate(lastActivateGO);

		// Without iaHints the list opens at the top. With iaHints it opens at the bottom.
		if (!iaHints) iapScrollRect.normalizedPosition = new Vector2(0, 1);
		else iapScrollRect.normalizedPosition = new Vector2(0, 0);

		// Both start at y -250, the same spot Deactivate sends them to, and slide up. The second
		// one starts 0.2s later.
		coinManyTF.anchoredPosition = new Vector2(311, -250);
		lunaTF.anchoredPosition = new Vector2(-212, -250);
		coinManyTF.DOAnchorPosY(12.43f, 0.5f).SetEase(Ease.OutQuad);
		lunaTF.DOAnchorPosY(57.35f, 0.5f).SetEase(Ease.OutQuad).SetDelay(0.2f);
		RefreshCoinInfo();

		// analytics
		BelviriaServiceAnalytics.core.SendView("Scene_ShopPremium");
	}

	public RectTransform coinManyTF;
	public RectTransform lunaTF;

	// update coin info
	public void RefreshCoinInfo ()
	{
		this.totalCoinText.text = BelviriaUserData.GetSelectedPlayerData().coins.ToString();
		this.totalCoinText.ConvertToMoneyFormat();
	}

	// animasikan muncul semua item iap
	private void AnimateAllItem ()
	{
		this.AnimateWatchAdsButton();
		this.AnimateIAPItem();
		this.AnimateHintsCoinButton();
        scrollBarCG.DOFade(1, 0.5f).SetDelay(1);
	}

    // animasikan iap item
    private void AnimateIAPItem ()
    {
        // animasikan iap
        int count = allPurchaseList.Length;
        for (int i = 0; i < count; i++)
        {
            RectTransform rect = allPurchaseList[i].GetComponent<RectTransform>();
            Vector2 pos = rect.anchoredPosition;
            // Each item starts at x 590 and slides to 0.
            pos.x = 590;
            rect.anchoredPosition = pos;

            int index = i;
            // Skips one delay step after the fourth item to leave a gap between the coin packs and
            // the hint packs. Items 0 to 3 start at 0.1 to 0.4s; i=4 becomes index 5 and starts at
            // 0.6s.
            if (i >= 4) index++;
            rect.DOAnchorPosX(0, 0.5f).SetEase(Ease.OutBack).SetDelay(((index+1) * 0.1f));
        }
    }

	// Animate WatchAds Button
	private void AnimateWatchAdsButton ()
	{
		// setup button action
		RectTransform rect = watchAdsBtn.GetComponent<RectTransform>();
		Vector2 pos = rect.anchoredPosition;
		pos.x = 590;
		rect.anchoredPosition = pos;
		rect.DOAnchorPosX (0, 0.5f).SetEase(Ease.OutBack);
	}

	// Animate hint-coins button
	private void AnimateHintsCoinButton ()
	{
		// setup button action
		RectTransform rect = hintCoinsBtn.GetComponent<RectTransform>();
		Vector2 pos = rect.anchoredPosition;
		pos.x = 590;
		rect.anchoredPosition = pos;
		// The 0.5s delay puts this button in that gap.
		rect.DOAnchorPosX (0, 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f);
	}

	public override void Deactivate ()
	{
		// call base
		base.Deactivate();

		// The background is restored only when the shop menu is not open on top.
		if (!menuShop.gameObject.activeSelf)
		{
			BelviriaBackgroundSwitcher.core.EnableCurrentActiveBG();
		}
		
		RectTransform rect = watchAdsBtn.GetComponent<RectTransform>();
		rect.DOAnchorPosX (-590, 0.12f);

		RectTransform rectHints = hintCoinsBtn.GetComponent<RectTransform>();
		rectHints.DOAnchorPosX (-590, 0.12f);

		lunaTF.DOAnchorPosY(-250, 0.12f);
		coinManyTF.DOAnchorPosY(-250, 0.12f);
		
		// animasikan iap
		int count = allPurchaseList.Length;
		for (int i = 0; i < count; i++)
		{
			RectTransform rectIAP = allPurchaseList[i].GetComponent<RectTransform>();
			// Hidden items are skipped because they were never slid in.
			if (rectIAP.gameObject.activeSelf)
			{
				rectIAP.DOAnchorPosX(-590, 0.12f);
			}
		}

        scrollBarCG.DOFade(0, 0.1f);
	}
	
	// Override bacause this menu not using From-Right animation // 
	protected override void DeactivateLastGO ()
	{
		// call base
		base.DeactivateLastGO();
		
		// animate background
		BelviriaBackgroundSwitcher.core.DisableCurrentActiveBG();
	}

	private void RemoveAllDialog ()
	{
		BelviriaDialogController.core.RemoveAllDialog();
	}

	// Jika terkoneksi
	private void BillingConnected (BillingResult result)
	{
		// The store answered, so the pending timeout must not fire.
		if (this.IsInvoking("ConnectionFailed")) this.CancelInvoke("ConnectionFailed");

		if (result.isSuccess)
		{
			this.RemoveAllDialog();
			this.RefreshProduct();

			// remove duplicate item
			bool haveItemToConsume = false;
			// Purchases the store still reports as owned are consumed now, and each result goes
			// through ConsumeResult. PurchaseSuccess grants the reward from selectedInAppList, not
			// from the consumed SKU, and grants nothing if no item was selected yet.
			var products = AndroidInAppPurchaseManager.Client.Inventory.Products;
			foreach(var product in products)
			{
				if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(product.SKU))
				{
					haveItemToConsume = true;
					BelviriaServiceBilling.core.Consume(product.SKU, ConsumeResult);
				}
			}
			
			// pastikan tidak sedang belanja
			// munculkan dialog verifikasi
			if (haveItemToConsume)
			{
				BelviriaDialogController.core.AddDialog(BelviriaDialogType.LOADING, string.Empty, "Please Wait\nVerifying your purchase...", 
				                                    BelviriaDialogController.OK, null);
				
				// play select sound
				if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySelectSFX();
			}
		
			this.AnimateIAPItem();
			this.AnimateHintsCoinButton();

            scrollBarCG.DOFade(1, 0.5f).SetDelay(1);

			// play select sound
			if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySelectSFX();
		}
		else
		{
			// The same path as the 15 second timeout.
			this.ConnectionFailed();
		}
	}

	// Fungsi bila connection ke internet gagal
	private void ConnectionFailed ()
	{
		this.RemoveAllDialog();

		BelviriaDialogController.core.AddDialog(BelviriaDialogType.OK, string.Empty, "No Internet Connection", BelviriaDialogController.OK, null);
		// Resetting IsInited makes the next Activate hide the products again and wait for billing.
		IsInited = false;

		// play select sound
		if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySelectSFX();
	}

	// Menyembunyikan semua produk
	private void HideProduct ()
	{
		// pastikan tombol hint tidak kelihatan
		RectTransform rect = hintCoinsBtn.GetComponent<RectTransform>();
		Vector2 pos = rect.anchoredPosition;
		pos.x = 590;
		rect.anchoredPosition = pos;

		int count = allPurchaseList.Length;
		for (int i = 0; i < count; i++)
		{
			allPurchaseList[i].gameObject.SetActive(false);
		}
	}

	// Di panggil bila ada item yang di pilih
	public void SelectIAPItem (BelviriaInAppPurchaseList purchaseList)
	{
		// play select sound
		if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySelectSFX();

		// tandai item yang dibeli
        selectedInAppList = purchaseList;

        // lock Freeze Button
        BelviriaMenu.freezeEscapeBtn = true;

		// show wait
		BelviriaDialogController.core.AddDialog(BelviriaDialogType.LOADING, string.Empty, "Please Wait...", BelviriaDialogController.OK, null);

		// add delay
		this.Invoke("ProccessPurchase", 0.65f);
	}

    // purchase
    private void ProccessPurchase ()
    {
		// Runs 0.65s after the loading dialog is shown. It assumes selectedInAppList was set by
		// SelectIAPItem.
		BelviriaServiceBilling.core.Purchase(selectedInAppList.id, PurchaseResult, ConsumeResult);
    }
	
	// proses pembelian item
	public void PurchaseResult (BillingResult result)
	{
		// hapus seluruh dialog
		BelviriaDialogController.core.RemoveAllDialog();

		if (result.isSuccess)
		{
			// show wait
			BelviriaDialogController.core.AddDialog(BelviriaDialogType.LOADING, string.Empty, "Please Wait\nVerifying your purchase...", 
			                                    BelviriaDialogController.OK, null);

			// consume it
			BelviriaServiceBilling.core.Consume(result.purchase.SKU, ConsumeResult);
		}
		else
		{
			// release lock
			BelviriaMenu.freezeEscapeBtn = false;

			// tampilkan notifikasi
			BelviriaDialogController.core.AddDialog(BelviriaDialogType.ERROR, string.Empty, "Purchase was cancelled.\nNo charges have been made.", 
			                                    BelviriaDialogController.ERROR, null);
		}
		
		// play select sound
		if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySelectSFX();
	}
	
	// context ini juga di panggil setelah verifikasi akun sama, dan sudah berhasil di konsume
	public void ConsumeResult (BillingResult result)
	{
		// hapus seluruh dialog
		BelviriaDialogController.core.RemoveAllDialog();

		// The escape lock is released whether the consume succeeded or not.
		if (result.isSuccess)
		{
			this.PurchaseSuccess();
		}

		// release lock
		BelviriaMenu.freezeEscapeBtn = false;
	}
	
	// jika berhasil melakukan pembelian, penambahan gem disini
	private void PurchaseSuccess ()
	{
		if (selectedInAppList != null)
		{
			BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
			playerData.premiumUser = true;
			// The postfix decides what the reward adds to. Any other postfix adds nothing but
			// still marks the player premium and counts the purchase.
			if (selectedInAppList.postfix == "Coins")
				playerData.coins += selectedInAppList.reward;
			else if (selectedInAppList.postfix == "Hints")
				playerData.hints += selectedInAppList.reward;
			playerData.totalBuyPremium += 1;
			playerData.SavePlayerData();

			// Refresh coin in UI
			MainMenu.core.RefreshAllCoinInfo();
			
			// mark as complete
			BelviriaDialogController.core.AddDialog(BelviriaDialogType.OKCANCEL, string.Empty, "Thank you for your purchase", BelviriaDialogController.OK, 
			                                    null);

			// play coin SFX
			if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);
			
			// Analytics
			BelviriaServiceAnalytics.core.Log("BuyPremium_" + selectedInAppList.id, "InAppPurchase");

			// Create and Update Database
			if (BelviriaMysqlConnector.core != null)
			{
				BelviriaMysqlConnector.core.PostDataToServer();
			}

			// The price is the fixed itemUSD value, always reported as USD.
			BelviriaServiceAnalytics.core.CreateTransaction(this.selectedInAppList.id, this.selectedInAppList.usdPrice, string.Empty, 0, 0, "USD");
		}

		// release lock
		BelviriaMenu.freezeEscapeBtn = false;
	}

     // ----------------------------------- Hints (coins) ----------------------------- //
	public void OnBuyHintWithCoins ()
	{
		// play select sound
		if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySelectSFX();

		// show confirmation first
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		// The confirm dialog appears only when the coins cover the price.
		if (playerData.coins >= this.hintCoin1Price)
		{
			BelviriaDialogController.core.AddDialog(BelviriaDialogType.YESNO, string.Empty, "Buy "+this.hintCoin1Bonus+" Hints for " + this.hintCoin1Price + " Coins?", 
			                                    BelviriaDialogController.YESNO, this.BuyHintWithCoinsComplete, null);
		}
		else
		{
			BelviriaDialogController.core.AddDialog(BelviriaDialogType.ERROR, string.Empty, "You don't have enough Coins.", 
			                                    BelviriaDialogController.ERROR, null);
		}
	}

	private void BuyHintWithCoinsComplete ()
	{
		// add hint point and removed coin
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		// Checked again because the confirm runs later and the coins may have changed. For
		// example, 20000 coins becomes 5000 coins plus 3 hints.
		if (playerData.coins >= this.hintCoin1Price)
		{
			playerData.hints += this.hintCoin1Bonus;
			playerData.coins -= this.hintCoin1Price;
			playerData.SavePlayerData();

			// refresh coin
			MainMenu.core.RefreshAllCoinInfo();
			
			// mark as complete
			BelviriaDialogController.core.AddDialog(BelviriaDialogType.OKCANCEL, string.Empty, "Thank you for your purchase", BelviriaDialogController.OK, 
			                                    null);
			// play coin SFX
			if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);
			
			// Analytics
			BelviriaServiceAnalytics.core.Log("BuyHintWithCoins1", "InAppPurchase");
		}
	}

	// Watch Ads
	private void FixedUpdate ()
	{
		// hanya pada device mobile dan beriklan
		// cek apakah ada media iklan yang dapat di putar
		// untuk mengurangi error, sebaiknya iklan jangan di load sebelum user 
		// melihat tombol
		if (BelviriaServiceVideoAds.core == null)
		{
			// Without an ads service, this component turns itself off and stops polling.
			this.enabled = false;
			return;
		}
		
		if (BelviriaServiceVideoAds.core.IsVideoAvailable("rewardedVideo"))
		{
			// The property is written only on a change, not every tick.
			if (watchAdsBtn.interactable == false) watchAdsBtn.interactable = true;
		}
		else
		{
			if (watchAdsBtn.interactable == true) watchAdsBtn.interactable = false;
		}
	}

	/// <summary>
	/// Only items whose SKU the store reports are shown. The rest stay hidden after HideProduct.
	/// </summary>
	public void RefreshProduct ()
	{
		var products = AndroidInAppPurchaseManager.Client.Inventory.Products;
		foreach(var product in products)
		{
			BelviriaInAppPurchaseList panel = GetPurchaseListBySKU(product.SKU);
			if (panel != null)
			{
				if (panel.gameObject.activeSelf == false) 
                    panel.gameObject.SetActive(true);
				// Shown as currency code, a space, then the store's price.
				panel.SetPrice(product.PriceCurrencyCode + " " + product.Price);
			}
		}
    }
}
