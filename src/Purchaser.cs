using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class Purchaser : MonoBehaviour, IStoreListener//! 상속시키는 내용은 믿고 사용합니다.
{
    public MyLittleTManager _mainM;
    public CashStoreManager _cashM;

    private static IStoreController m_StoreController;          // The Unity Purchasing system.  
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    //OnceConsumableIDs
    public string[] OnceConsumableIDs;

    //ConsumableIDs;
    public string[] ConsumableIDs;

    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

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

        int i = 0;
        for (i = 0; i < ConsumableIDs.Length; i++)
        {
            builder.AddProduct(ConsumableIDs[i], ProductType.Consumable, new IDs
            {
                { ConsumableIDs[i], AppleAppStore.Name },//! AppleAppStore = 앱스토어에도 존재하고 있는 널! 이런 내용이 있는거구나! 이건 구글플레이! 근데 구글플레이에 AppleAppStore.Name은 없다! 각각의 앱에 추가 해줘야함!
                { ConsumableIDs[i], GooglePlay.Name },
            });
        }
        for (int k = 0; k < OnceConsumableIDs.Length; k++)
        {
            builder.AddProduct(OnceConsumableIDs[k], ProductType.NonConsumable, new IDs
            {
                { OnceConsumableIDs[k], AppleAppStore.Name },
                { OnceConsumableIDs[k], GooglePlay.Name },
            });
        }
        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class's instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }
    //이니셜라이즈 된 부분이 참이면 TRUE 
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyNonConsumable(int targetNum)
    {
        // Buy the non-consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(OnceConsumableIDs[targetNum]);
    }

    public void BuyConsumable(int targetNum)
    {
        // Buy the consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(ConsumableIDs[targetNum]);
    }

    void BuyProductID(string productId)//! 아까 설정한 값들을 이용한다.
    {
        // If Purchasing has been initialized ...
        try
        {
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);//! WithID 기존에 있는 애들이랑 같은지 확인한다.

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);//! 각각의 상품이 가지고 있는 아이디
                }
                // Otherwise ...
                else
                {
                    _mainM.cancelBuying();                    
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                _mainM.cancelBuying();
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        // Complete the unexpected exception handling ...
        catch (Exception e)
        {
            _mainM.cancelBuying();
            // ... by reporting any unexpected exception for later diagnosis.
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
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
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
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
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    //여기서기 다시 초기화 해주는 부분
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
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        bool validPurchase = true; // Presume valid for platforms with no R.V.

        // Unity IAP's validation logic is only included on these platforms.
        #if UNITY_ANDROID || UNITY_IOS || UNITY_STANDALONE_OSX || UNITY_TVOS || UNITY_WSA_10_0
        // Prepare the validator with the secrets we prepared in the Editor
        // obfuscation window.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), "com.galmevo.mylittlet");

        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(args.purchasedProduct.receipt);

            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {            
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }
#endif

        if (validPurchase)
        {
            string _keyStr = args.purchasedProduct.definition.id;
            
            if (String.Equals(_keyStr, OnceConsumableIDs[0], comparisonType: StringComparison.Ordinal))
            {
                _cashM.purchasePackageComplete(0);
            }
            else if (String.Equals(_keyStr, OnceConsumableIDs[1], comparisonType: StringComparison.Ordinal))
            {
                _cashM.purchasePackageComplete(1);
            }
            else if (String.Equals(_keyStr, OnceConsumableIDs[2], comparisonType: StringComparison.Ordinal))
            {
                _cashM.purchasePackageComplete(2);
            }
            else if (String.Equals(_keyStr, OnceConsumableIDs[3], comparisonType: StringComparison.Ordinal))
            {
                _cashM.purchasePackageComplete(3);
            }
            else if (String.Equals(_keyStr, OnceConsumableIDs[4], comparisonType: StringComparison.Ordinal))
            {
                _cashM.purchasePackageComplete(4);
            }
            else if (String.Equals(_keyStr, ConsumableIDs[0], comparisonType: StringComparison.Ordinal))
            {
                _cashM.purchaseGold_complete();
            }
            else if (String.Equals(_keyStr, ConsumableIDs[1], comparisonType: StringComparison.Ordinal))
            {
                _cashM.purchaseGold_complete();
            }
            else if (String.Equals(_keyStr, ConsumableIDs[2], comparisonType: StringComparison.Ordinal))
            {
                _cashM.purchaseGold_complete();
            }
            else if (String.Equals(_keyStr, ConsumableIDs[3], comparisonType: StringComparison.Ordinal))
            {
                _cashM.purchaseGold_complete();
            }

            _mainM._dM.AddIapInform(args.purchasedProduct.transactionID, _keyStr);
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, and when that save is delayed.
        return PurchaseProcessingResult.Complete;//! 정상적으로 처리한다.
    }

    public void ConfirmPendingPurchase(String productID)
    {
        Product product = m_StoreController.products.WithID(productID);
        m_StoreController.ConfirmPendingPurchase(product);
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));

        _mainM.cancelBuying();
    }
}
