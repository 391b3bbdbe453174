/*
 * Registers itself with Purchaser at Start; Buy requests productID, and a successful purchase
 * stores Duration in PlayerPrefs under registerName, then refreshes the buttons of every item
 * Purchaser lists. Consumable items and items without a Button are left untouched by the refresh.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace TalnoVia
{
    public class BuyItem : MonoBehaviour
    {
        public enum moneyType
        {
            _real
        }

        public string productID;
        public ProductType ProductType;
        public moneyType MoneyType;
        public string registerName;
        public int Duration;
        public Text text;

        protected void Start()
        {
            Purchaser.instance.AddProduct(this);
        }

        public void Buy()
        {
            Purchaser.instance.BuyByProductID(productID, OnPurchaseSuccess);
        }

        void OnPurchaseSuccess()
        {
            print("Item comprado: " + productID);
            PlayerPrefs.SetInt(registerName, Duration);
            InitializeAllByExternal();
        }

        // Atualiza todos os itens registrados a partir do PlayerPrefs: um não consumível já comprado não pode ser comprado de novo
        public static void InitializeAllByExternal()
        {
            // Nothing to refresh before Purchaser holds a list of items.
            if (Purchaser.AllItemProductsScript == null)
                return;

            foreach (BuyItem i in Purchaser.AllItemProductsScript)
            {
                Button button = i.GetComponent<Button>();
                if (button != null && i.ProductType == ProductType.NonConsumable)
                {
                    // A missing key reads as 0 and keeps the button clickable; for example
                    // Duration 1 stores 1 and disables it, while Duration 0 leaves it clickable.
                    button.interactable = PlayerPrefs.GetInt(i.registerName) <= 0;
                }
            }
        }
    }
}
