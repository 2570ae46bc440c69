/*
 * Shows banners for an encounter's start, each wave's progress and its completion, each with a
 * matching sound. Start looks up the encounter manager singleton and subscribes one handler per
 * event. Each handler writes the encounter's text, plays a one-shot sound and hands its own canvas
 * group to the shared fade sequence in UINotification. Start and progress share the countdown
 * sound, while completion uses the finished sound.
 */
using FMODUnity;
using TMPro;
using NorraVan.Game.Data;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.UI.Notification
{
    public class EncounterNotification : UINotification
    {
        [SerializeField]
        private CanvasGroup _startGroup = null;
        [SerializeField]
        private TMP_Text _encounterText = null;

        [SerializeField]
        private CanvasGroup _progressGroup = null;
        [SerializeField]
        private TMP_Text _progressText = null;

        [SerializeField]
        private CanvasGroup _completedGroup = null;
        [SerializeField]
        private TMP_Text _encounterCompletedText = null;

        [SerializeField]
        private EventReference _countdownSFX;
        [SerializeField]
        private EventReference _countdownFinishedSFX;

        private EncounterManager _encounterManager;

        private void Start()
        {
            _encounterManager = Singleton<EncounterManager>.Instance;


            // Listeners are added once here and are not removed anywhere in this component.
            _encounterManager.OnEncounterStarted.AddListener(StartEncounter);
            _encounterManager.OnEncounterProgress.AddListener(ProgressEncounter);
            _encounterManager.OnEncounterCompleted.AddListener(CompleteEncounter);
        }

        private void StartEncounter(WavedEncounter encounter)
        {
            // A null encounter name is written as an empty string.
            _encounterText.text = encounter.EncounterName ?? "";
            RuntimeManager.PlayOneShot(_countdownSFX);
            FadeInNotification(_startGroup);
        }

        private void ProgressEncounter(WavedEncounter encounter)
        {
            // Produces, for example, "Wave 2/5" from the encounter's current wave number and its
            // total.
            _progressText.text = $"Wave {encounter.WaveNumber}/{encounter.TotalWaves}";
            RuntimeManager.PlayOneShot(_countdownSFX);
            FadeInNotification(_progressGroup);
        }

        private void CompleteEncounter(WavedEncounter encounter)
        {
            _encounterCompletedText.text = encounter.EncounterName ?? "";
            RuntimeManager.PlayOneShot(_countdownFinishedSFX);
            FadeInNotification(_completedGroup);
        }
    }
}
