// Stand-in for the ad service: the AdMob wrapper classes AdsManager and AdsPlay.
// It shows no ad; it says on the console what it was asked.
using UnityEngine;

public class AdsManager {
    private static AdsManager instance;

    public static AdsManager Instance {
        get {
            if (instance == null)
                instance = new AdsManager();
            return instance;
        }
    }

    public void HideBanner() {
        Debug.Log("Ads stand-in: HideBanner asked, no banner shown");
    }
}

public class AdsPlay : MonoBehaviour {
    public void ShowInterstitial() {
        Debug.Log("Ads stand-in: ShowInterstitial asked, no ad shown");
    }
}
