/*
 * Forwards a click to the IAPStoreManager on its parent, passing the credit and bundle number set
 * on this button.
 */
using UnityEngine;

public class PurchaseGongerPointsButton : MonoBehaviour {

    public int creditAmount = 0;
    public int productIdentifierEndNumber;
    private IAPStoreManager manager;

    // Use this for initialization
    void Start () {
        manager = transform.parent.gameObject.GetComponent<IAPStoreManager>();
    }
	
	void OnClick () {
        manager.Purchase(creditAmount, productIdentifierEndNumber);
	}
}
