/*
 * Registers itself with Purchaser at Start; Buy asks Purchaser for productID and, on success, logs
 * the count and adds Gems to GemCounter's in-memory total, which nothing here writes to
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalnoVia
{
    public class BuyCredits : MonoBehaviour
    {
        public enum moneyType
        {
            _real
        }

        public string productID;
        public Text precoUIText;
        public moneyType MoneyType;
        public int Gems;

        void Start()
        {
            Purchaser.instance.AddProduct(this);
        }

        public void Buy()
        {
            Purchaser.instance.BuyByProductID(productID, OnPurchaseSuccess);
        }

        void OnPurchaseSuccess()
        {
            print("Gemas compradas: " + Gems);
            GemCounter.Instance.Add(Gems);
        }
    }
}
