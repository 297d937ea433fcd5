/*
 * Switches sound on or off from two buttons that both advance the same state. The state is saved
 * in PlayerPrefs as the enum name under "sndState", defaulting to On. Start shows and applies the
 * saved state, and AudioListener.volume is set to 1 for On and to 0 for any other state.
 */
using System;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Settings
{
    public class SoundSettings : MonoBehaviour
    {
        [SerializeField]
        private Button moveRightButton;
        [SerializeField]
        private Button moveLeftButton;
        [SerializeField]
        private Text textCurrentState;

        private EnumGenerator<SoundState> soundEnumerator;
        private SoundState currentSoundState;

        private SoundState CurrentSoundState
        {
            // Enum.Parse throws if the saved string does not name a SoundState value.
            get => (SoundState)Enum.Parse(typeof(SoundState), PlayerPrefs.GetString("sndState", SoundState.On.ToString()));
            set
            {
                PlayerPrefs.SetString("sndState", value.ToString());
            }
        }

        void Start()
        {
            soundEnumerator = new EnumGenerator<SoundState>();
            SetStateText(CurrentSoundState);
            SetAudioSettings(CurrentSoundState);

            moveRightButton.onClick.AddListener(ChangeState);
            moveLeftButton.onClick.AddListener(ChangeState);

            // When the saved state is On, GetNext is called once here without using its result,
            // which advances the generator before the first button press.
            if (CurrentSoundState == SoundState.On)
                soundEnumerator.GetNext();
        }

        private void SetStateText(SoundState currentSoundState)
        {
            textCurrentState.text = LocalizationService.Instance.GetTextByKey(currentSoundState.ToString());
        }

        private void ChangeState()
        {
            // The new state is saved first, then read back from PlayerPrefs for the volume and the
            // label.
            CurrentSoundState = soundEnumerator.GetNext();
            SetAudioSettings(CurrentSoundState);
            SetStateText(CurrentSoundState);
        }

        private void SetAudioSettings(SoundState state)
        {
            int _switch = state == SoundState.On ? 1 : 0;
            AudioListener.volume = _switch;
        }
    }
}
