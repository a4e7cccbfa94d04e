using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Facebook.Unity;
using Object = UnityEngine.Object;

namespace LormeTix.Services
{
    public class IAPController : MonoBehaviour, IStoreListener
    {
        private static IStoreController m_StoreController;
        private static IExtensionProvider m_StoreExtensionProvider;

        UnityStringEvent onPurchaseCompletedEvent = new UnityStringEvent();

        void Start()
        {
            if (m_StoreController == null) 
            {
                InitializePurchasing();
            }
        }
        public void InitializePurchasing()
        {
            if (IsInitialized())
            {
                return;
                
            }
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            builder.AddProduct("remove_ads_199", ProductType.NonConsumable);
            builder.AddProduct("remove_ads_299", ProductType.NonConsumable);
            builder.AddProduct("knife_pack_1_099", ProductType.NonConsumable);
            builder.AddProduct("knife_pack_2_199", ProductType.NonConsumable);
            builder.AddProduct("knife_pack_3_299", ProductType.NonConsumable);
            builder.AddProduct("knife_pack_4_499", ProductType.NonConsumable);
            builder.AddProduct("gamebg_099", ProductType.Consumable);
            builder.AddProduct("game_vip_599", ProductType.Subscription);
            builder.AddProduct("coin_1500_099", ProductType.Consumable);
            builder.AddProduct("coin_5400_299", ProductType.Consumable);
            builder.AddProduct("coin_8000_499", ProductType.Consumable);

            UnityPurchasing.Initialize(this, builder);
        }


        private bool IsInitialized()
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }
        public void BuyProduct(string productId, UnityStringEvent onPurchaseCompletedEvent)
        {
            this.onPurchaseCompletedEvent = onPurchaseCompletedEvent;
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) => {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            // Otherwise ...
            else
            {
                // ... we are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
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
        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            if(onPurchaseCompletedEvent != null)
            {
                onPurchaseCompletedEvent.Invoke(args.purchasedProduct.definition.id);
            }

            var productId = args.purchasedProduct.definition.id;
            if(productId.Equals("remove_ads_199"))
            {
                LogUsermuahangthanhcongEvent(1.99f);
            }
            else if(productId.Equals("remove_ads_299"))
            {
                LogUsermuahangthanhcongEvent(2.99f);
            }
            else if (productId.Equals("knife_pack_1_099"))
            {
                LogUsermuahangthanhcongEvent(0.99f);
            }
            else if (productId.Equals("knife_pack_2_199"))
            {
                LogUsermuahangthanhcongEvent(1.99f);
            }
            else if (productId.Equals("knife_pack_3_299"))
            {
                LogUsermuahangthanhcongEvent(2.99f);
            }
            else if (productId.Equals("knife_pack_4_499"))
            {
                LogUsermuahangthanhcongEvent(4.99f);
            }
            else if (productId.Equals("gamebg_099"))
            {
                LogUsermuahangthanhcongEvent(0.99f);
            }
            else if (productId.Equals("game_vip_599"))
            {
                LogUsermuahangthanhcongEvent(5.99f);
            }
            else if (productId.Equals("coin_1500_099"))
            {
                LogUsermuahangthanhcongEvent(0.99f);
            }
            else if (productId.Equals("coin_5400_299"))
            {
                LogUsermuahangthanhcongEvent(2.99f);
            }
            else if (productId.Equals("coin_8000_499"))
            {
                LogUsermuahangthanhcongEvent(4.99f);
            }

            return PurchaseProcessingResult.Complete;
        }
        public void LogUsermuahangthanhcongEvent(float price)
        {
            Debug.Log("============================da mua hang thanh cong!");
            FB.LogPurchase(price, null, null);
        }
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
        }
    }
}
