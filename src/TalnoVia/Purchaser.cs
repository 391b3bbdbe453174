using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Runtime.CompilerServices;

namespace TalnoVia
{
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        public delegate void ExecuteOnPurchaseSuccess();

        public static string kProductIDTestConsumable = "test";
        public static string kProductIDConsumable1 = "test2";
        public static string kProductIDTestNonConsumable  = "test3";
        public static string kProductIDSubscription = "test4";

        private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
        private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
        

        public string noAdsProductID = "noads";

        private static Purchaser Instance;
        public static Purchaser instance
        {
            get
            {
                if (Instance == null || Instance.gameObject == null)
                {
                    var prefab = Resources.Load("PurchaserPrefab");
                    var newObj = Instantiate(prefab) as GameObject;
                    var newPurchaser = newObj.GetComponent<Purchaser>();

                    print("INSTANCIANDO NOVO PURCHASER");
                    AllItemProductsScript = null;
                    AllCreditProductsScript = null;
                    Instance = newPurchaser;                    
                }

                return Instance;
            }
            set { }
        }

        public static List<BuyItem> AllItemProductsScript;
        public static List<BuyCredits> AllCreditProductsScript;

        public IDictionary<string, ExecuteOnPurchaseSuccess> ListOfExecuteOnPurchaseSucess;

        public Transform canvasTransform;

        public void AddProduct(object obj)
        {
            if (AllItemProductsScript == null)
            {
                AllItemProductsScript = new List<BuyItem>();
                AllCreditProductsScript = new List<BuyCredits>();
            }

            if(obj.GetType() == typeof(BuyItem) || obj.GetType() == typeof(BuyNoAds))
            {
                print("ProductAdded: " + ((BuyItem)obj).productID);
                AllItemProductsScript.Add((BuyItem)obj);

                if (canvasTransform == null)
                    canvasTransform = ((BuyItem)obj).GetComponentInParent<Canvas>().transform;
            }
            else
            {
                print("ProductAdded: " + ((BuyCredits)obj).productID);
                AllCreditProductsScript.Add((BuyCredits)obj);

                if (canvasTransform == null)
                    canvasTransform = ((BuyCredits)obj).GetComponentInParent<Canvas>().transform;
            }            
        }

        public void AtualizaPrecos()
        {
            if(AllItemProductsScript == null || AllCreditProductsScript == null)            
                return;            

            string updated = "Updated Prices: \n";
            string nonUpdated = "NonUpdated Prices: \n";
            
            foreach (Product p in m_StoreController.products.all)
            {
                foreach (BuyItem i in AllItemProductsScript)
                {
                    if (p.hasReceipt && i.ProductType == ProductType.NonConsumable && i.productID == p.definition.id)
                    {
                        PlayerPrefs.SetInt(i.registerName, i.Duration); continue;
                    }

                    if (i.productID == p.definition.id)
                    {
                        if (i.text.text == "--")
                        {
                            i.text.text = p.metadata.isoCurrencyCode + " " + p.metadata.localizedPrice.ToString("c2");
                            updated += p.definition.id + ": $" + i.text.text + "\n";

                        }
                        else
                        {
                            nonUpdated += p.definition.id + "(porque o texto não é --)\n";
                        }
                        continue;
                    }
                }

                //todos os intens do BuyItem devem ser inicializados, pois eles não possuem "text" na UI, dificultando que sejam inicializados agui
                BuyItem.InitializeAllByExternal();

                foreach (BuyCredits i in AllCreditProductsScript)
                {
                    if (i.productID == p.definition.id)
                    {
                        if (i.precoUIText.text == "--")
                        {
                            i.precoUIText.text = p.metadata.isoCurrencyCode + " " + p.metadata.localizedPrice.ToString("c2");
                            updated += p.definition.id + ": $" + i.precoUIText.text + "\n";
                        }
                        else
                        {
                            nonUpdated += p.definition.id + "(porque o texto não é --)\n";
                        }
                        continue;
                    }
                }

                nonUpdated += p.definition.id + " (not contains key)\n";
            }

            print(updated);
            print(nonUpdated);
        }

        void Awake()
        {
            AllItemProductsScript = null;
            AllCreditProductsScript = null;
        }

        void Start()
        {
            print("Purchaser Start()");
            InitializePurchasing();

            instance = this;
        }

        public void InitializePurchasing()
        {
            print("InitializePurchasing()");
            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());               

            string listOfConfiguredItens = "<color=lime>Produtos inicializados para compra:</color> ";
            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.

            if (AllItemProductsScript != null)
            {
                foreach (BuyItem b in AllItemProductsScript)
                {
                    if (b.MoneyType == BuyItem.moneyType._real)
                    {
                        listOfConfiguredItens += "\n" + b.productID;
                        switch (b.ProductType)
                        {
                            case ProductType.Consumable:
                                builder.AddProduct(b.productID, ProductType.Consumable);
                                break;
                            case ProductType.NonConsumable:
                                builder.AddProduct(b.productID, ProductType.NonConsumable);
                                break;
                            case ProductType.Subscription:
                                builder.AddProduct(b.productID, ProductType.Subscription, new IDs() {
                                    { kProductNameAppleSubscription, AppleAppStore.Name },
                                    { kProductNameGooglePlaySubscription, GooglePlay.Name },
                                });
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            if (AllCreditProductsScript != null)
            {
                foreach (BuyCredits b in AllCreditProductsScript)
                {
                    if (b.MoneyType == BuyCredits.moneyType._real)
                    {
                        listOfConfiguredItens += "\n " + b.productID;
                        builder.AddProduct(b.productID, ProductType.Consumable);
                    }
                }
            }

            //ADICIONA ADS
            builder.AddProduct(noAdsProductID, ProductType.Consumable);
            listOfConfiguredItens += "\n " + noAdsProductID;

            print(listOfConfiguredItens);


            //TESTES
            builder.AddProduct(Purchaser.kProductIDTestConsumable, ProductType.Consumable);

            builder.AddProduct(Purchaser.kProductIDTestNonConsumable, ProductType.NonConsumable);

            UnityPurchasing.Initialize(this, builder);
            instance = this;
        }

        public void RecuperarNoAdsJaComprado()
        {
            // Configura o produto no-ads a partir do store controller concedido pela Unity (é possível recupear o recibo
            // pelo método HasReceipt
            Product noAdsProduct = m_StoreController.products.WithID(noAdsProductID);
            if (noAdsProduct.hasReceipt)
            {
                PlayerPrefs.SetInt("noads", 1);
                print("<color=blue>Recibo de noads encontrado</color>");
            }
        }

        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }


        private void PrintAllProducts()
        {
            string listOfProducts = "<color=lime>Produtos disponíveis pra compra:</color>\n";

            foreach (var p in m_StoreController.products.all)
            {
                listOfProducts += p.definition.id + "\n";
            }

            print(listOfProducts);
        }


        public void BuyConsumable()
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyByProductID(kProductIDTestConsumable);
        }

        public void BuyNonConsumable()
        {
            // Buy the non-consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyByProductID(kProductIDTestNonConsumable);
        }

        public void BuySubscription()
        {
            // Buy the subscription product using its the general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            // Notice how we use the general product identifier in spite of this ID being mapped to
            // custom store-specific identifiers above.
            BuyByProductID(kProductIDSubscription);
        }


        public void BuyByProductID(string productId, ExecuteOnPurchaseSuccess ExecuteOnSuccess = null)
        {
            if (IsInitialized())
            {
                if(ListOfExecuteOnPurchaseSucess == null)
                    ListOfExecuteOnPurchaseSucess = new Dictionary<string, ExecuteOnPurchaseSuccess>();

                if (!ListOfExecuteOnPurchaseSucess.ContainsKey(productId))
                    ListOfExecuteOnPurchaseSucess.Add(productId, ExecuteOnSuccess);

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
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    MenuUtility.DisplayDialog("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase.", null, null, canvasTransform, "BuyProductFail");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
                MenuUtility.DisplayDialog("BuyProductID FAIL. Not initialized", null, null, canvasTransform, "BuyProductFail");
            }
        }


        // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
        // Apple currently requires explicit purchase restoration for IAP.
        public void RestorePurchases(Canvas canvas)
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                MenuUtility.DisplayDialog("RestorePurchases FAIL. Not initialized.", null, null, canvas, string.Empty);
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
                apple.RestoreTransactions(result =>
                {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases
                    // are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                    MenuUtility.DisplayDialog("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.", null, null, canvas, string.Empty);
                    BuyItem.InitializeAllByExternal();
                });
            }
            // Otherwise ...
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
                MenuUtility.DisplayDialog("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform, null, null, canvas, string.Empty);
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            Debug.Log("OnInitialized: PASS");

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;
            RecuperarNoAdsJaComprado();
            AtualizaPrecos();

            PrintAllProducts();
        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
            MenuUtility.DisplayDialog("OnInitializeFailed InitializationFailureReason:" + error, null, null, canvasTransform, "BuyProductFail");
        }


        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            if (ListOfExecuteOnPurchaseSucess != null && ListOfExecuteOnPurchaseSucess.ContainsKey(args.purchasedProduct.definition.id))
            {
                //Faz o listner dar o listen Purchase com sucesso                
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                ExecuteOnPurchaseSuccess onSuccess = ListOfExecuteOnPurchaseSucess[args.purchasedProduct.definition.id];
                if (onSuccess != null)
                    onSuccess();
                MenuUtility.DisplayDialog("Item has been successfully purchased !", null, null, canvasTransform, string.Empty);
            }
            else
            {
                // Or ... an unknown product has been purchased by this user. Fill in additional products here....
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
                MenuUtility.DisplayDialog("Purchase: FAIL. Unrecognized product: " + args.purchasedProduct.definition.id, null, null, canvasTransform, "BuyProductFail");
            }

            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, and when that save is delayed.
            return PurchaseProcessingResult.Complete;
        }


        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
            MenuUtility.DisplayDialog("Purchase Failed !", null, null, canvasTransform, "BuyProductFail");
        }




        private class GooglePurchaseData
        {
            public string inAppPurchaseData;
            public string inAppDataSignature;
            public GooglePurchaseJson json;

            public GooglePurchaseData(string receipt)
            {
                try
                {
                    GooglePurchaseReceipt p = JsonUtility.FromJson<GooglePurchaseReceipt>(receipt);
                    GooglePurchasePayload pp = JsonUtility.FromJson<GooglePurchasePayload>(p.Payload);
                    GooglePurchaseJson j = JsonUtility.FromJson<GooglePurchaseJson>(pp.json);
                    inAppPurchaseData = pp.json;
                    inAppDataSignature = pp.signature;
                    json = j;
                }
                catch
                {
                    Debug.Log("Could not parse receipt: " + receipt);
                    inAppPurchaseData = string.Empty;
                    inAppDataSignature = string.Empty;
                }
            }

            [System.Serializable]
            public struct GooglePurchaseJson
            {
                public string autoRenewing;
                public string orderId;
                public string packageName;
                public string productId;
                public string purchaseTime;
                public string purchaseState;
                public string developerPayload;
                public string purchaseToken;
            }

            [System.Serializable]
            private struct GooglePurchasePayload
            {
                public string json;
                public string signature;
            }

            [System.Serializable]
            private struct GooglePurchaseReceipt
            {
                public string Payload;
            }
        }
    }
}
