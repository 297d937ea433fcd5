/*
 * Opens and closes a map panel drawn by a dedicated render camera that is enabled only while the
 * panel is shown. Opening pauses game time through GameTimeController and scrolls the content so
 * the player's projected position sits centred in the scroll view. It then grows the panel from
 * zero scale over 0.5 s and, one frame later, turns every MapObjectRotation to a fixed top-down
 * orientation. Closing hides the panel and resumes time.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game {

    public class MapController : MonoBehaviour {
        [SerializeField] private Camera renderCamera;

        [Header("Open-Close refs")]
        [SerializeField] private GameObject mapGameobject;
        [SerializeField] private RectTransform mapRect;
        [SerializeField] private Button openButton;
        [SerializeField] private Button closeButton;
        [SerializeField] private GameTimeController time;

        [SerializeField] private RectTransform content;
        [SerializeField] private RectTransform skrollView;

        private Transform player;

        private void Start() {
            // Needs an object tagged "Player" to be present when Start runs.
            player = GameObject.FindGameObjectWithTag("Player").transform;
            EnableMap(false);
            openButton.onClick.AddListener(() => {
                EnableMap(true);
                this.time.Pause();
                AlignMapWithPlayerPosition(renderCamera, player, content);
                StartCoroutine(FindAllMapBotImagesAndAlign());
                mapRect.localScale = Vector3.zero;
                // SetUpdate(true) runs the tween on unscaled time, so it still plays while the
                // game is paused.
                mapRect.DOScale(1, 0.5f).SetUpdate(true);
            });
            closeButton.onClick.AddListener(() => {
                EnableMap(false);
                this.time.Resume();
            });
        }

        private IEnumerator FindAllMapBotImagesAndAlign() {
            // Waits one frame after the map is activated, because FindObjectsOfType only returns
            // active objects.
            yield return null;
            MapObjectRotation[] mors = FindObjectsOfType<MapObjectRotation>();
            // This matches the rotation MapObjectRotation computes for a player yaw of 0, since
            // Euler(-90, 0 + 180, 0) equals Euler(-90, -180, 0).
            Quaternion lookOnCameraQuat = Quaternion.Euler(-90, -180, 0);
            for (int i = 0; i < mors.Length; i++) {
                mors[i].LookOn(lookOnCameraQuat);
            }
        }

        private void AlignMapWithPlayerPosition(Camera renderCamera, Transform player, RectTransform content) {
            Vector3 screenPos = renderCamera.WorldToScreenPoint(player.position);
            int width = renderCamera.pixelWidth;
            int height = renderCamera.pixelHeight;
            // The screen fraction is mapped onto the content width and offset by half the
            // viewport. For example, x 480 of 960 gives 0.5; with a content width of 2000 and a
            // view width of 800 this yields -1000 + 400 = -600.
            float newX = -screenPos.x / width * content.rect.width + skrollView.rect.width / 2;
            // Screen y is measured from the bottom, so 1 - ratio converts it to a distance from
            // the top of the content.
            float newY = (1f - (screenPos.y / height)) * content.rect.height - skrollView.rect.height / 2;
            content.anchoredPosition = new Vector2(newX, newY);
        }

        private void EnableMap(bool enable) {
            mapGameobject.SetActive(enable);
            renderCamera.enabled = enable;
        }
    }
}
