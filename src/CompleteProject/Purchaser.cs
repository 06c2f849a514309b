using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace CompleteProject
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// These general ids are passed to AddProduct and matched ordinally in ProcessPurchase, so
        /// any change must be made in both places. The number in each id is the coin amount
        /// credited for it.
        /// </summary>
        public static string Coin120 = "120 COIN";
        public static string Coin700 = "700 COIN";
        public static string Coin2400 = "2400 COIN";
        public static string Coin6000 = "6000 COIN";
        // Product identifiers for all products capable of being purchased: 
        // "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
        // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
        // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

		// Google Play
		private static string productGoogleCoin120 = "coin_120";
		/// <summary>
		/// Each id must match the product id defined on the Google Play dashboard. It is only the
		/// store-specific half of the pair given to AddProduct.
		/// </summary>
		private static string productGoogleCoin700 = "coin_700";
		private static string productGoogleCoin2400 = "coin_2400";
		private static string productGoogleCoin6000 = "coin_6000";

		// Apple
		private static string productAppleCoin120 = "info.welnevex.FutsalGameDay.coin_120";
		private static string productAppleCoin700 = "info.welnevex.FutsalGameDay.coin_700";
		private static string productAppleCoin2400 = "info.welnevex.FutsalGameDay.coin_2400";
		private static string productAppleCoin6000 = "info.welnevex.FutsalGameDay.coin_6000";

        /// <summary>
        /// These are static, so once OnInitialized has set them they are shared by every Purchaser
        /// instance and later calls skip initialization.
        /// </summary>
        private static IStoreController m_StoreController;          // Reference to the Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // Reference to store-specific Purchasing subsystems.
        
        /// <summary>
        /// Listeners are added in ActivateButtons only after the store has initialized. Before
        /// that, these buttons do nothing.
        /// </summary>
        [SerializeField] Button btn120;
        [SerializeField] Button btn700;
        [SerializeField] Button btn2400;
        [SerializeField] Button btn6000;

        /// <summary>
        /// An empty txPrice120 is what ActivateButtons treats as "not yet wired", so these texts
        /// must start empty in the scene.
        /// </summary>
        [SerializeField] Text txPrice120;
        [SerializeField] Text txPrice700;
        [SerializeField] Text txPrice2400;
        [SerializeField] Text txPrice6000;

        /// <summary>
        /// This receives the coin credit for each processed purchase.
        /// </summary>
        [SerializeField] Select selectMain;

        /// <summary>
        /// Only the controller reference is checked here. InitializePurchasing then checks both
        /// references again before building anything.
        /// </summary>
        public void SetPurchase()
        {
            // フルスクリーン時から画面遷移してる時にやるとダメっぽい
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
        }

        /// <summary>
        /// IsInitialized stays false until OnInitialized runs, so a call made while an earlier
        /// initialization is still pending starts another Initialize.
        /// </summary>
        public void InitializePurchasing() 
        {
            // If we have already connected to Purchasing ...
            if (IsInitialized())
            {
                // ... we are done here.
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
			builder.AddProduct(Coin120, ProductType.Consumable, new IDs(){
				{ productGoogleCoin120, GooglePlay.Name },
				{ productAppleCoin120, AppleAppStore.Name },
			});
			// All four products are Consumable, so each can be bought repeatedly and every
			// delivery reaches ProcessPurchase.
			builder.AddProduct(Coin700, ProductType.Consumable, new IDs(){
				{ productGoogleCoin700, GooglePlay.Name },
				{ productAppleCoin700, AppleAppStore.Name },
			});
			builder.AddProduct(Coin2400, ProductType.Consumable, new IDs(){
				{ productGoogleCoin2400, GooglePlay.Name },
				{ productAppleCoin2400, AppleAppStore.Name },
			});
			builder.AddProduct(Coin6000, ProductType.Consumable, new IDs(){
				{ productGoogleCoin6000, GooglePlay.Name },
				{ productAppleCoin6000, AppleAppStore.Name },
			});

            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Both references are assigned together in OnInitialized, so checking both only guards
        /// against partial state.
        /// </summary>
        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// productId is a general id such as Coin120, not a store-specific id. WithID looks it up
        /// in the configured products.
        /// </summary>
        private void BuyProductID(string productId)
        {
            // If Purchasing has been initialized ...
            if (IsInitialized()) 
            {
                // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    // Logging definition.id logs the general id, not the store-specific one.
                    Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                    m_StoreController.InitiatePurchase(product);
                } 
                // Otherwise ...
                else
                {
                    Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
                Debug.Log ("BuyProductID FAIL. Not initialized.");
            }
        }


        // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
        // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log ("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log ("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions ((result) => {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            } 
            // Otherwise ...
            else 
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log (string.Format ("RestorePurchases FAIL. Not supported on this platform. Current = {0}", Application.platform));
            }
        }

        // --- IStoreListener

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)    
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            Debug.Log("OnInitialized: PASS");

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;

            // This must follow the assignments above, because ActivateButtons reads
            // m_StoreController.products.
            ActivateButtons();
        }

        /// <summary>
        /// Precondition: m_StoreController is set, and WithID returns a product for each of the
        /// four ids. Otherwise the metadata reads below throw.
        /// </summary>
        public void ActivateButtons()
        {
            // AddListener appends rather than replaces. Without this guard, a repeat call would
            // add a second listener and one click would start two purchases.
            if (txPrice120.text != string.Empty)
                return;
            
            btn120.onClick.AddListener(() => 
                {
                    BuyProductID(Coin120);
                });
            btn700.onClick.AddListener(() =>
                {
                    BuyProductID(Coin700);
                });
            btn2400.onClick.AddListener(() =>
                {
                    BuyProductID(Coin2400);
                });
            btn6000.onClick.AddListener(() =>
                {
                    BuyProductID(Coin6000);
                });

            // The localized price string comes from store metadata, so its currency and format
            // follow the device's store account.
            txPrice120.text = m_StoreController.products.WithID(Coin120).metadata.localizedPriceString;
            txPrice700.text = m_StoreController.products.WithID(Coin700).metadata.localizedPriceString;
            txPrice2400.text = m_StoreController.products.WithID(Coin2400).metadata.localizedPriceString;
            txPrice6000.text = m_StoreController.products.WithID(Coin6000).metadata.localizedPriceString;
        }
            

        /// <summary>
        /// On failure no references are set, so BuyProductID and RestorePurchases keep reporting
        /// "Not initialized" until a later InitializePurchasing succeeds.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)   
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        /// <summary>
        /// Complete is returned for every id, including unrecognized ones. Unity Purchasing then
        /// treats the transaction as finished and does not deliver it again at next launch, so the
        /// BuyCoin call is the only place the purchase is recorded.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
        {
            // A consumable product has been purchased by this user.
            if (String.Equals(args.purchasedProduct.definition.id, Coin120, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                // The consumable item has been successfully purchased, add the coins to the player's wallet.
                selectMain.BuyCoin(120);

            } else if (String.Equals(args.purchasedProduct.definition.id, Coin700, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                                
                // The amount must equal the number in the matching general id, as in every branch.
                selectMain.BuyCoin(700);

            }
            else if (String.Equals(args.purchasedProduct.definition.id, Coin2400, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                selectMain.BuyCoin(2400);

            }
            else if (String.Equals(args.purchasedProduct.definition.id, Coin6000, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                selectMain.BuyCoin(6000);

            }
            // Or ... an unknown product has been purchased by this user.
            else
            {
                // An unrecognized product still falls through to Complete below, so it is finished
                // without any coins being credited.
                Debug.Log(string.Format ("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }

            // Return a flag indicating wither this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
            // saving purchased products to the cloud, and when that save is delayed. 
            return PurchaseProcessingResult.Complete;
        }

		/// <summary>
		/// This logs the store-specific id, unlike the other messages, which log the general id.
		/// </summary>
		public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)   
		{
			// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
			// this reason with the user to guide their troubleshooting actions.
			Debug.Log (string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}
    }
}
