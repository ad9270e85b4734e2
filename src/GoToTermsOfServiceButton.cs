/*
 * Clicking shows the assigned terms-of-service object through NGUI.
 */
using UnityEngine;

public class GoToTermsOfServiceButton : MonoBehaviour
{

    public GameObject termsOfService;

    void OnClick()
    {
        NGUITools.SetActive(termsOfService, true);
    }
}
