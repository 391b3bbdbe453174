using UnityEngine;

namespace UnityEngine.Purchasing {
    // Deals with Standard Unity IAP control of gold coin inventory.
    [AddComponentMenu("")]
    public class DemoInventory : MonoBehaviour
    {
        // Give the user what they paid for!
        public void Fulfill(string productId)
        {
            switch (productId)
            {
                case "100.gold.coins":
                    Debug.Log("You Got Money!");
                    break;

                default:
                    Debug.Log(string.Format("Unrecognized productId \"{0}\"", productId));
                    break;
            }
        }
    }
}
