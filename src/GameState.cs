/*
 * Central scene object that exposes methods for reporting kills, pickups, reached points, death
 * and level end, and republishes them as C# events for listeners such as GameOverState. It keeps a
 * static instance set in Awake, a score whose setter raises LevelScoresChanged, and a flag from
 * StartTimer that decides whether an expired timer means Win or Lose. An interstitial ad is shown
 * at scene start and on death.
 */
using System;
using VallaTra.Data.Levels;
using VallaTra.Skills;
using Vallatra.Ad;
using UnityEngine;
using UnityEngine.SceneManagement;
using VallaTra.Data;
using VallaTra.Menu.Customization;
using MalbersAnimations;

namespace VallaTra.Game
{
    public class GameState : MonoBehaviour

    {
        
        [SerializeField] private GameMessage gameMessage;
        [SerializeField] HUDController hud;
        public SkillController skillController;
        public FoodController foodController;
        public QuestController questController;
        public Player player;

        public AttackTrigger playerAttackTrigger1;
        public AttackTrigger playerAttackTrigger2;
        
        /// <summary>
        /// Assigned in Awake, so it points to the most recently awoken GameState.
        /// </summary>
        public static GameState instance;
        public float scoresMultilplier;
        private bool whenTimeIsUpWin;
        Level currentLevel;
        [HideInInspector]
        public bool levelWithTimer;
        public event Action Win;
        public event Action<int> ScoresChanged;
        public event Action<int> LevelScoresChanged;
        public event Action<string> BotKill;
        public event Action CoinPicked;
        public event Action<string> ItemCollected;
        public event Action PointReached;

        int scores;

        /// <summary>
        /// Setting the value raises LevelScoresChanged with the new total; AddScores does not
        /// change it.
        /// </summary>
        public int Scores
        {
            get { return scores; }
            set
            {
                scores = value;
                if (LevelScoresChanged != null) LevelScoresChanged(scores);
            } 
        }

        SkillData.CharacterSkills playerSkill;
        /// <summary>
        /// Fetched from GameData on first read and cached for later reads.
        /// </summary>
        public SkillData.CharacterSkills PlayerSkills
        {
            get
            {
                if (playerSkill != null)
                    return playerSkill;
                else
                    playerSkill = GameData.Instance.skillData.GetPlayerStats();

                return playerSkill;
            } 
        }


        /// <summary>
        /// whenTimeIsUpWin defaults to false, so a timer started without it ends in Lose through
        /// TimeIsUp.
        /// </summary>
        public void StartTimer(float time, bool whenTimeIsUpWin = false)
        {
            this.whenTimeIsUpWin = whenTimeIsUpWin;
            hud.StartTimer(time);
        }

        public void StopTimer()
        {
            hud.StopTimer();
        }

        private void Awake()
        {
            Debug.Log("gamestate");
            instance = this;
            Scores = 0;
            levelWithTimer = false;
            
        }
        void Start()
        {
            HeyzapAd.Instance.ShowInterstitial();
        }

        /// <summary>
        /// Exactly one of Lose or Win is raised, chosen by the flag from the last StartTimer call;
        /// with no subscribers nothing happens.
        /// </summary>
        public void TimeIsUp()
        {
            if (!whenTimeIsUpWin && Lose != null)
                Lose();
            
            if(whenTimeIsUpWin && Win != null)
                Win();
        }

        public void GotItem(String item)
        {
            if (ItemCollected != null)
                ItemCollected(item);
        }
        
        public void PlayerReachedPoint()
        {
            if (PointReached != null)
                PointReached();
        }
        public void GotCoin()
        {
            if (CoinPicked != null)
                CoinPicked();
        }
        
        public event Action Lose;
        /// <summary>
        /// Raises ScoresChanged with the scaled amount; the cast truncates, so 3 points with
        /// multiplier 1.5 become 4.
        /// </summary>
        public void AddScores(int scores)
        {
            if (ScoresChanged != null)
                ScoresChanged((int)(scores * scoresMultilplier));
        }
        public void AddBotKilled(string killedBotName)
        {
            if (BotKill != null)
                BotKill(killedBotName);
        }
        
        /// <summary>
        /// The ad is shown before Lose is raised.
        /// </summary>
        public void CharDied()
        {
            HeyzapAd.Instance.ShowInterstitial();
            if (Lose != null)
                Lose();
        }
        
        public void LevelFinished()
        {
            if (Win != null)
                Win();
        }

        internal void AddHealth(float health)
        {
            // Adds straight to the player's Health; a negative amount lowers it.
            player.Health += health;
        }

        internal void AddXpToPlayer(int xp)
        {
            PlayerSkills.AddXp(xp);
        }
    }
}
