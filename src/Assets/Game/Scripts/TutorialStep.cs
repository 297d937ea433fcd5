/*
 * Describes one tutorial step set up in the Inspector and applies it to the shared GameMessage
 * popup. StartStep toggles the listed objects, optionally pulses scaleObj, lifts objOnFirstPlane
 * into the message's hierarchy and shows the localized texts. EndStep puts the lifted object back
 * where it was. The nested ChangeParent records where that object came from and the raycast flags
 * of its images, so EndStep can restore both. StartStep must run before EndStep or
 * ForceInvokeButtons, because both rely on state it stores.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    [System.Serializable]
    public class TutorialStep
    {
        public string shortLocalizationMessage;
        public string localizationMessage;
        public GameObject[] setActiveElements;
        public GameObject[] setInActiveElements;

        [Space]
        public RectTransform objOnFirstPlane;

        /// <summary>
        /// When false, the lifted object's images stop receiving raycasts while it is shown on top,
        /// so the player can see it but not click it.
        /// </summary>
        public bool clickable;


        /// <summary>
        /// Makes the pulse tween run on unscaled time, so it keeps playing while Time.timeScale is
        /// zero.
        /// </summary>
        [Space]
        public bool timeIndependent;
        public RectTransform scaleObj;
        /// <summary>
        /// Set by TeleportOnFirstPlane and read by EndStep, so it is only valid after StartStep ran
        /// with objOnFirstPlane assigned.
        /// </summary>
        ChangeParent changedObj;
        private GameMessage message;

        [Space]
        public bool changeShortMessagePos;
        /// <summary>
        /// Y anchored position given to the short description text when changeShortMessagePos is
        /// set.
        /// </summary>
        public float shortMessageHeight;

        public class ChangeParent
        {
            public Transform parent;

            public int indexInParent;

            ImageState[] imageStates;


            /// <summary>
            /// Must be built before the object is reparented, otherwise parent and sibling index
            /// would record the new place. GetComponentsInChildren includes obj itself and, by
            /// default, only active images.
            /// </summary>
            public ChangeParent(RectTransform obj, bool clickable)
            {
                parent = obj.parent;
                indexInParent = obj.GetSiblingIndex();

                Image[] images = obj.GetComponentsInChildren<Image>();
                imageStates = new ImageState[images.Length];
                for (int i = 0; i < images.Length; i++)
                {
                    imageStates[i] = new ImageState(images[i], images[i].raycastTarget);
                }

                MakeClickable(clickable);
            }

            /// <summary>
            /// True restores each image's saved raycastTarget rather than forcing it on, so images
            /// that were not clickable before stay that way; false turns every recorded image off.
            /// </summary>
            public void MakeClickable(bool clickable)
            {
                if (clickable)
                {
                    for (int i = 0; i < imageStates.Length; i++)
                    {
                        imageStates[i].image.raycastTarget = imageStates[i].raycastTarget;
                    }
                }
                else
                {
                    for (int i = 0; i < imageStates.Length; i++)
                    {
                        imageStates[i].image.raycastTarget = false;
                    }
                }
            }
        }

        public class ImageState
        {
            public bool raycastTarget;
            public Image image;

            public ImageState(Image image, bool raycastTarget)
            {
                this.image = image;
                this.raycastTarget = raycastTarget;
            }
        }

        public void StartStep(GameMessage message)
        {
            this.message = message;

            if (scaleObj != null)
            {
                Twining(scaleObj);
            }

            // Activation runs before deactivation, so an object listed in both arrays ends
            // inactive.
            for (int i = 0; i < setActiveElements.Length; i++)
            {
                setActiveElements[i].SetActive(true);
            }

            for (int i = 0; i < setInActiveElements.Length; i++)
            {
                setInActiveElements[i].SetActive(false);
            }

            if (objOnFirstPlane != null) TeleportOnFirstPlane(objOnFirstPlane, message, clickable);

            message.ShowWithPause(localizationMessage, shortLocalizationMessage);

            if (changeShortMessagePos)
            {
                message.ChangeShortMessagePosition(shortMessageHeight);
            }
        }

        public void ForceInvokeButtons()
        {
            message.SetupButtons();
            message.InvokeCloseButton();
        }

        public void EndStep()
        {
            if (objOnFirstPlane != null)
            {
                // Only needed when raycasts were turned off at the start of the step.
                if (!clickable)changedObj.MakeClickable(true);
            
                objOnFirstPlane.SetParent(changedObj.parent);
                objOnFirstPlane.SetSiblingIndex(changedObj.indexInParent);
            }
        }
        void TeleportOnFirstPlane(RectTransform objOnFirstPlane, GameMessage message, bool clickable)
        {
            
            changedObj = new ChangeParent(objOnFirstPlane, clickable);
            
            objOnFirstPlane.SetParent(message.transform);
            // Index 1 places the object right after the message's first child, so it draws above
            // that child and under later siblings.
            objOnFirstPlane.SetSiblingIndex(1);
        }

        void Twining(RectTransform scaleObj)
        {
            scaleObj.gameObject.SetActive(true);
            // Each axis is tweened to 1.1 over one second; with five loops of DOTween's default
            // restart type the pulse plays five times and stops at 1.1.
            TweenParams tweenParams = new TweenParams()
                .SetLoops(5)
                .SetEase(Ease.OutElastic);
            if (timeIndependent)
            {
                tweenParams.SetUpdate(true);
            }

            scaleObj.DOScaleX(1.1f, 1).SetAs(tweenParams);
            scaleObj.DOScaleY(1.1f, 1).SetAs(tweenParams);
        }
    }
}
