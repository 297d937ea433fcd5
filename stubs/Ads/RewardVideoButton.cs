// Stand-in for the Heyzap rewarded-video button: tapping it "watches" a video (logged) and grants the reward.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Vallatra.Ad
{
    public class RewardVideoButton : MonoBehaviour
    {
        private Action reward;

        public void SetReward(Action reward)
        {
            this.reward = reward;
        }

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            Debug.Log("Ad: rewarded video watched");
            if (reward != null)
            {
                reward();
            }
        }
    }
}
