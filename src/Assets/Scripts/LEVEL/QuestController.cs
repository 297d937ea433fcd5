/*
 * Runs the quest lifecycle between quest givers, the quest GUI and the arrow. When the player
 * comes near a giver and no quest is running, a random level is offered through the GUI. Accepting
 * calls StartQuest, which shows an interstitial ad, has the level listen to GameState, copies its
 * info into the GUI, hides the other givers, instantiates the level's prefabs and aims the arrow
 * at them. GameState's Win and Lose events are passed to the GUI; a loss makes the GUI call
 * FinishQuest, which destroys the spawned objects, stops the arrow, detaches the level and
 * re-enables the givers.
 */
using System.Collections.Generic;

using UnityEngine;

using VallaTra.Game;

namespace VallaTra.Data.Levels
{
    public class QuestController : MonoBehaviour
    {
        [SerializeField]
        private QuestGUIController questGUI;
        [SerializeField]
        private QuestArrow questArrow;

        private Level[] levels;

        private QuestGiver[] questGivers;
        private QuestGiver currentQuestGiver;

        private List<GameObject> instantiatedQuestObjects;

        private Level currentQuest;

        void Start()
        {
            instantiatedQuestObjects = new List<GameObject>();
            levels = GameData.Instance.levelData.levels;
            questGivers = GameObject.FindObjectsOfType<QuestGiver>();
            GameState.instance.Win += WinQuest;
            GameState.instance.Lose += LoseQuest;
        }

        /// <summary>
        /// Unsubscribing keeps the GameState singleton from calling into this destroyed component,
        /// and a quest still running is detached as well.
        /// </summary>
        private void OnDestroy()
        {
            GameState.instance.Win -= WinQuest;
            GameState.instance.Lose -= LoseQuest;
            if (currentQuest != null)
            {
                currentQuest.InfoChanged -= CurrentQuest_InfoChanged;
                currentQuest.Unlisten();
            }
        }

        private void LoseQuest()
        {
            questGUI.Lose(this, currentQuest);
        }

        private void WinQuest()
        {           
            questGUI.Win(this, currentQuest);
        }

        public void FinishQuest()
        {
            if (currentQuest != null)
            {
                currentQuest.InfoChanged -= CurrentQuest_InfoChanged;
            }
            if (instantiatedQuestObjects != null)
            {
                for (int i = 0; i < instantiatedQuestObjects.Count; i++)
                {
                    Destroy(instantiatedQuestObjects[i]);
                }
                instantiatedQuestObjects.Clear();
            }

            questArrow.Disable();
            if (currentQuest != null)
                currentQuest.Unlisten();
            // Clearing currentQuest lets PlayerNearQuestGiver offer a new quest again.
            currentQuest = null;
            EnableAllQuestGiversFarFromPlayer();
        }

        private void EnableAllQuestGiversFarFromPlayer()
        {
            Transform playerTransform = GameState.instance.player.transform;
            for (int i = 0; i < questGivers.Length; i++)
            {
                // Only givers more than 30 units from the player are reactivated, so one hidden
                // nearby stays inactive; even so, every giver has Active set to true.
                if (Vector3.Distance(playerTransform.position, questGivers[i].transform.position) > 30f)
                    questGivers[i].gameObject.SetActive(true);
                questGivers[i].Active = true;
            }
        }

        private void DisabelAllQuestGiversExcept(QuestGiver giver)
        {
            for (int i = 0; i < questGivers.Length; i++)
            {
                // Other givers are deactivated as whole objects. The chosen giver stays visible
                // but gets Active false, which turns off its trigger, billboard and glow.
                if (questGivers[i] != giver)
                    questGivers[i].gameObject.SetActive(false);
            }

            giver.Active = false;
        }

        internal void PlayerNearQuestGiver(QuestGiver questGiver)
        {
            // Ignored while a quest is running, so walking past another giver cannot replace the
            // current quest.
            if (currentQuest != null)
                return;

            this.currentQuestGiver = questGiver;
            // The integer Random.Range excludes its upper bound, so any index from 0 to
            // levels.Length - 1 can be picked; an empty levels array makes the indexing throw.
            questGUI.ProposeToCompleteQuest(this, levels[Random.Range(0, levels.Length)], questGiver.giverCamera);
        }

        internal void StartQuest(Level quest)
        {
            Vallatra.Ad.HeyzapAd.Instance.ShowInterstitial();
            currentQuest = quest;
            currentQuest.Listen(GameState.instance);
            currentQuest.InfoChanged += CurrentQuest_InfoChanged;
            // Called once directly so the GUI shows the quest info immediately instead of waiting
            // for the first change.
            CurrentQuest_InfoChanged();

            DisabelAllQuestGiversExcept(currentQuestGiver);

            // Only the list is cleared here; the objects it held are destroyed in FinishQuest.
            instantiatedQuestObjects.Clear();
            if (quest.levelPrefabs != null && quest.levelPrefabs.Length > 0)
            {
                for (int i = 0; i < quest.levelPrefabs.Length; i++)
                {
                    instantiatedQuestObjects.Add(GameObject.Instantiate(quest.levelPrefabs[i]));
                }
            }
            // The arrow gets a copy, so later clearing of instantiatedQuestObjects does not change
            // the list it was given.
            List<GameObject> gos = new List<GameObject>(instantiatedQuestObjects);
            questArrow.Enable(gos);
        }

        private void CurrentQuest_InfoChanged()
        {
            if (currentQuest != null)
                questGUI.RefreshQuestInfo(currentQuest);
        }
    }
}
