using UnityEngine;

public class CoinLabelUpdater : MonoBehaviour {

    private UILabel creditLabel;

    // Use this for initialization
    void Start(){
        creditLabel = (UILabel)GetComponent(typeof(UILabel));
	}
	
	// Update is called once per frame
	void Update () {
        creditLabel.text = StoreManager.credit.ToString();
	}
}
