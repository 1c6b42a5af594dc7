/*
 * Subscribes handlers to the store's events when constructed. Only the onMarketPurchase overload
 * that takes an extra dictionary does anything: it passes the item id, order id and purchase token
 * to cMain for verification and logging. The other handlers return without acting. Each
 * construction adds another set of subscriptions, so two instances run every subscribed handler
 * twice.
 */
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using Soomla;

public class cIAPEventHandler {
	public cIAPEventHandler () {
		StoreEvents.OnMarketRefund += onMarketRefund;

		StoreEvents.OnGoodEquipped += onGoodEquipped;
		StoreEvents.OnGoodUnEquipped += onGoodUnequipped;
		StoreEvents.OnGoodUpgrade += onGoodUpgrade;

		StoreEvents.OnBillingSupported += onBillingSupported;
		StoreEvents.OnBillingNotSupported += onBillingNotSupported;
		StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
		StoreEvents.OnItemPurchaseStarted += onItemPurchaseStarted;

		StoreEvents.OnUnexpectedErrorInStore += onUnexpectedErrorInStore;

		StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
		StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;


		StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
		StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
		StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
		// The method group attaches whichever onMarketPurchase overload matches this event's
		// delegate signature.
		StoreEvents.OnMarketPurchase += onMarketPurchase;


		StoreEvents.OnIabServiceStarted += onIabServiceStarted;
		StoreEvents.OnIabServiceStopped += onIabServiceStopped;
	}

	public void onMarketPurchase(PurchasableVirtualItem pvi, string purchaseToken, string payload) {
	}

	public void onMarketRefund(PurchasableVirtualItem pvi) {

	}

	public void onItemPurchased(PurchasableVirtualItem pvi) {

	}

	public void onGoodEquipped(EquippableVG good) {

	}

	public void onGoodUnequipped(EquippableVG good) {

	}

	public void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade) {

	}

	public void onBillingSupported() {

	}

	public void onBillingNotSupported() {

	}

	public void onMarketPurchaseStarted(PurchasableVirtualItem pvi) {

	}

	public void onItemPurchaseStarted(PurchasableVirtualItem pvi) {

	}

	public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi) {

	}

	public void onUnexpectedErrorInStore(string message) {

	}

	public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded) {

	}

	public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) {

	}

	public void onRestoreTransactionsStarted() {

	}

	public void onRestoreTransactionsFinished(bool success) {

	}

	public void onSoomlaStoreInitialized() {
	}

	public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
		// extra must hold both "orderId" and "purchaseToken", because the Dictionary indexer
		// throws KeyNotFoundException for a missing key.
		cMain.Instance.f_Public_VerifyAndLogIAP (pvi.ItemId, extra ["orderId"], extra ["purchaseToken"], false);
	}

	public void onIabServiceStarted() { 
	}
	public void onIabServiceStopped() {
	}
}
