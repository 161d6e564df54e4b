/*
 * Opens the privacy policy page through Application.OpenURL.
 */
using UnityEngine;

public class PrivacyPolicy : MonoBehaviour {

    public void OpenPrivacyPolicy() {
        Application.OpenURL("https://privacy.example/p/app-privacy-policy.html");
    }
}
