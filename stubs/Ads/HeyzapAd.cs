// Stand-in for the Heyzap ads SDK wrapper: no ad network, an interstitial is only logged.
using UnityEngine;
using VallaTra.Utils;

namespace Vallatra.Ad
{
    public class HeyzapAd : Singleton<HeyzapAd>
    {
        public void ShowInterstitial()
        {
            Debug.Log("Ad: interstitial shown");
        }
    }
}
