/*
 * User interface for quests: the proposal window, the in-game mission text and the hand-off to the
 * win menu. ProposeToCompleteQuest pauses game time, shows the localized description and a
 * snapshot from the giver's camera, and binds the accept and cancel buttons. Both buttons close
 * the window and resume time, and accept first starts the quest through the controller. The
 * mission text is visible only while a quest runs and is rewritten from the level's info on each
 * RefreshQuestInfo.
 */
using UnityEngine;
using UnityEngine.UI;

using VallaTra.Utils;
using VallaTra.Game;

namespace VallaTra.Data.Levels
{
    public class QuestGUIController : MonoBehaviour
    {
        [SerializeField]
        private Text missionText;
        [SerializeField]
        private GameTimeController timeController;

        [Header("Propose quest")]
        [SerializeField]
        private GameObject questProposalWindow;
        [SerializeField]
        private Text questText;
        [SerializeField]
        private Button acceptButton;
        [SerializeField]
        private Button cancelButton;
        [SerializeField]
        private RawImage giverAvatar;

        [Space]
        [SerializeField]
        private GameStateFinish winMenu;


        void Start()
        {
            missionText.enabled = false;
        }

        public void ProposeToCompleteQuest(QuestController questController, Level quest, Camera avatarCamera)
        {
            timeController.Pause();
            questProposalWindow.SetActive(true);
            questText.text = LocalizationService.Instance.GetTextByKey(quest.description);

            Texture2D actorAvatar = SetupAvatar(avatarCamera);
            giverAvatar.texture = actorAvatar;

            // The same buttons are reused for every proposal, so earlier handlers are removed;
            // otherwise an accept would also start previously offered quests.
            acceptButton.onClick.RemoveAllListeners();
            acceptButton.onClick.AddListener(() =>
            {
                StartQuest(questController, quest);
                questProposalWindow.SetActive(false);
                timeController.Resume();
            });
            cancelButton.onClick.RemoveAllListeners();
            cancelButton.onClick.AddListener(() =>
            {
                questProposalWindow.SetActive(false);
                timeController.Resume();
            });
        }

        /// <summary>
        /// Renders the camera once into a temporary 256x256 render texture with a 24-bit depth
        /// buffer and copies the result into a new RGBA32 texture. Afterwards the camera is
        /// detached and disabled, and the render texture is destroyed.
        /// </summary>
        private Texture2D SetupAvatar(Camera camera)
        {
            int width = 256;
            int height = 256;
            camera.enabled = true;
            RenderTexture rt = new RenderTexture(width, height, 24);
            camera.targetTexture = rt;
            Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGBA32, false);
            camera.Render();
            // ReadPixels reads from the active render texture, so rt is made active before the
            // copy and reset to null afterwards.
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            camera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);
            camera.enabled = false;
            // Apply uploads the read pixels so the RawImage shows the snapshot rather than the
            // texture's initial contents.
            screenShot.Apply();
            return screenShot;
        }


        /// <summary>
        /// On a loss the quest ends here at once; on a win, the win menu receives the controller
        /// instead.
        /// </summary>
        internal void Lose(QuestController questController, Level currentQuest)
        {            
            missionText.enabled = false;
            questController.FinishQuest();
        }

        internal void Win(QuestController questController, Level currentQuest)
        {
            missionText.enabled = false;
            winMenu.Win(questController, currentQuest);
        }

        private void StartQuest(QuestController questController, Level quest)
        {
            // The controller's StartQuest already writes the first mission text, so the text is
            // filled in before it is shown.
            questController.StartQuest(quest);
            missionText.enabled = true;
        }

        internal void RefreshQuestInfo(Level currentQuest)
        {
            missionText.text = currentQuest.GetLevelInfo();
        }
    }
}
