/*
 * Runs the in-game tutorial as a coroutine that walks through the Inspector-configured
 * TutorialStep array, starting each step, waiting for the player to do what it asks and then
 * ending it. Progress is driven either by polling gameplay input directly or by the shared clicked
 * flag, which button listeners set and each step clears before waiting. After the last step it
 * clears showTutorial and saves, so the tutorial is skipped on later runs. A second, button-only
 * sequence works through tutorialWebSteps in the same way.
 */
using System.Collections;
using System.Collections.Generic;
using VallaTra.Data;
using VallaTra.Menu.Customization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace VallaTra.Game
{
    public class Tutorial : MonoBehaviour
    {
        public GameMessage message;
        public Transform joystickDragGesture;

        public Button nextStepButton;
        public Button nextStepButton2;
        public Button familyButton;
        public Button familyCloseButton;

        public TutorialStep[] tutorialSteps;
        public TutorialStep[] tutorialWebSteps;

        /// <summary>
        /// Index of the current step in whichever array the running sequence uses.
        /// </summary>
        private int stepNum;
        /// <summary>
        /// Set by button listeners and polled with WaitUntil; each step clears it before waiting so
        /// a click from an earlier step cannot end it.
        /// </summary>
        private bool clicked;
    

        private void Start()
        {
            CustomizationData custData = GameData.Instance.customiztionData;
            // The tutorial is skipped on a first launch and once showTutorial has been cleared.
            if (custData.firstLaunch || !custData.showTutorial) return;
            StartTutorial();
        }

        public void StartTutorial()
        {
            StartCoroutine(StartTutorial(1));
        }

        /// <summary>
        /// Runs eleven button-driven steps, indices 0 to 10, so tutorialWebSteps needs at least
        /// eleven entries; a 0.1 second wait follows each click before the step ends and its
        /// objects are restored.
        /// </summary>
        IEnumerator StartWEBtutorial(float delay)
        {
        
            yield return new WaitForSeconds(1f);
            //common steps
            clicked = false; // need for button click wait in other steps
            stepNum = 0;
            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            // WaitUntil checks the flag once per frame until a next-step button sets it.
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.1f);
            tutorialWebSteps[stepNum].EndStep();
        
        
            stepNum++;
            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.1f);
            tutorialWebSteps[stepNum].EndStep();
        
            stepNum++;
            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.1f);
            tutorialWebSteps[stepNum].EndStep();
        
            stepNum++;
            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.1f);
            tutorialWebSteps[stepNum].EndStep();
        
            stepNum++;
            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.1f);
            tutorialWebSteps[stepNum].EndStep();
        
            stepNum++;
            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.1f);
            tutorialWebSteps[stepNum].EndStep();
        
            stepNum++;
            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.1f);
            tutorialWebSteps[stepNum].EndStep();
        
            stepNum++;
            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.1f);
            tutorialWebSteps[stepNum].EndStep();
        
            stepNum++;
            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.1f);
            tutorialWebSteps[stepNum].EndStep();
        
            stepNum++;
            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.1f);
            tutorialWebSteps[stepNum].EndStep();
        
            stepNum++;
            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.1f);
            tutorialWebSteps[stepNum].EndStep();
        
        
            // Clearing and saving the flag makes Start skip the tutorial next time.
            GameData.Instance.customiztionData.showTutorial = false;
            GameData.Instance.saveData.Save();
        }
        /// <summary>
        /// Runs twelve steps, indices 0 to 11, so tutorialSteps needs at least twelve entries. The
        /// first three wait on gameplay input (drag, Fire1, Jump), the rest on button clicks.
        /// </summary>
        IEnumerator StartTutorial(float delay)
        {
            yield return new WaitForSeconds(1f);
        
            ///steps
            stepNum = 0;
            clicked = false; // need for button click wait in other steps
            tutorialSteps[stepNum].StartStep(message);
            float joystickDistanceCovered = 0;
            // World-space distance the drag gesture must travel in total before the first step can
            // end.
            float joystickDistanceToCover = 25;
            Vector3 joycurrentPos = joystickDragGesture.position;
            Vector3 joyLastPos = joystickDragGesture.position;
            // Sums the gesture's frame-to-frame movement, so back-and-forth dragging counts too;
            // for example five frames of 5 units each reach the 25 needed.
            while (joystickDistanceCovered < joystickDistanceToCover)
            {
                joycurrentPos = joystickDragGesture.position;

                joystickDistanceCovered += Vector3.Distance(joycurrentPos, joyLastPos);

                joyLastPos = joycurrentPos;
                
               

                yield return null;
            }
            // The step stays on screen for one more second after the goal is met.
            yield return new WaitForSeconds(1f);
            
            tutorialSteps[stepNum].EndStep();

            stepNum++;
            tutorialSteps[stepNum].StartStep(message);
            // GetButtonDown is true only in the frame the button goes down, so it is polled once
            // per frame until that frame comes.
            while (!CrossPlatformInputManager.GetButtonDown("Fire1"))
            {
                yield return null;
            }
            yield return new WaitForSeconds(1f);
            
            tutorialSteps[stepNum].EndStep();
            
            stepNum++;
            tutorialSteps[stepNum].StartStep(message);
            while (!CrossPlatformInputManager.GetButtonDown("Jump"))
            {
                yield return null;
            }
            yield return new WaitForSeconds(1f);
            
            tutorialSteps[stepNum].EndStep();

            stepNum++;
            tutorialSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            // A short delay after the click before the step's objects are restored.
            yield return new WaitForSeconds(.3f);
            tutorialSteps[stepNum].EndStep();

            stepNum++;
            tutorialSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.3f);
            tutorialSteps[stepNum].EndStep();
        
            stepNum++;
            tutorialSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.3f);
            tutorialSteps[stepNum].EndStep();
        
            stepNum++;
            tutorialSteps[stepNum].StartStep(message);
            clicked = false;
            // The next-step buttons lose their listeners here, so only the family button can
            // advance this step.
            RemoveListenersFromButtons();
            familyButton.onClick.AddListener(ClickedListener);
            yield return new WaitUntil(() => clicked == true);
            tutorialSteps[stepNum].EndStep();
        
        
            stepNum++;
            tutorialSteps[stepNum].StartStep(message);
            clicked = false;
            // Swaps the listener, so only closing the family view advances this step.
            familyButton.onClick.RemoveListener(ClickedListener);
            familyCloseButton.onClick.AddListener(ClickedListener);
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.3f);
            tutorialSteps[stepNum].EndStep();
        
            stepNum++;
            tutorialSteps[stepNum].StartStep(message);
            // Removed before the next-step buttons are rebound, so the family close button no
            // longer advances the remaining steps.
            familyCloseButton.onClick.RemoveListener(ClickedListener);
            
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.3f);
            tutorialSteps[stepNum].EndStep();
        
        
        
            stepNum++;
            tutorialSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.3f);
            tutorialSteps[stepNum].EndStep();
        
            stepNum++;
            tutorialSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.3f);
            tutorialSteps[stepNum].EndStep();
            
            stepNum++;
            tutorialSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();
            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(.3f);
            tutorialSteps[stepNum].EndStep();

            // Clearing and saving the flag makes Start skip the tutorial on later launches.
            GameData.Instance.customiztionData.showTutorial = false;
            GameData.Instance.saveData.Save();
        }

        private void ClickedListener()
        {
            // Shared by the family buttons, which need a named method so RemoveListener can detach
            // it later.
            clicked = true;
        }

        private void RemoveListenersFromButtons()
        {
            nextStepButton.onClick.RemoveAllListeners();
            
            nextStepButton2.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Adds listeners without removing earlier ones; repeats have no extra effect because each
        /// one only sets clicked.
        /// </summary>
        private void ConfigureButtons()
        {
            nextStepButton.onClick.AddListener(() => { clicked = true; });
            
            nextStepButton2.onClick.AddListener(() => { clicked = true; });
        }
    }
}
