/*
 * Runs the town tutorial quest as a chain of objectives: pick a weapon, strike the training
 * dummies, pick a power and leave through the north passage. The quest and its listeners are set
 * up one second after Awake. Finishing the dummy objective stops the hit listening, posts a
 * warning and reveals the power-up. Picking the power opens the passage, and leaving through it
 * completes the last objective and closes the passage again. The weapon and power steps are
 * completed by outside calls to WeaponPicked and PowerPicked.
 */
using Qualador.Library.ChannelSystem.Channels;
using NorraVan.Game.AI;
using NorraVan.Game.ChannelSystem.Channels;
using NorraVan.Game.ChannelSystem.Listeners.Direct;
using NorraVan.Game.Data;
using NorraVan.Game.Data.Objectives;
using NorraVan.Game.Gameplay.Level;
using NorraVan.Game.Level.Interactable;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan
{
    public class PrepareForBattle : MonoBehaviour
    {
        [SerializeField] private Passage _northTownExitPassage;
        [SerializeField] private StringChannel _notificationChannel;
        [SerializeField] private WorldState _worldState;
        [SerializeField] private Quest _journeyPreparationQuest;
        [SerializeField] private UnitChannel _onDirectHitChannel;
        [SerializeField] private Objective _pickWeaponObjective;
        [SerializeField] private Objective _strikeTrainingDummyObjective;
        [SerializeField] private Objective _exitTownObjective;
        [SerializeField] private Objective _pickPowerObjective;
        [SerializeField] private Unit _trainingDummy1;
        [SerializeField] private Unit _trainingDummy2;
        [SerializeField] private Unit _trainingDummy3;
        [SerializeField] private WavedEncounter _auglenInvasionEncounter;
        [SerializeField] private PowerUp _initialPowerUp;

        private UnitChannelDirectListener _testWeaponOnTrainingDummies;
        private UnityAction<Objective> _strikeTrainingDummyCompleted;

        private void Awake()
        {
            // MonoBehaviour.Invoke counts scaled time, so a lower Time.timeScale delays the quest
            // setup.
            Invoke(nameof(AddJourneyPreparationQuest), 1f);
        }

        public void WeaponPicked(Weapon weapon)
        {
            _pickWeaponObjective.Complete();
        }

        private void AddJourneyPreparationQuest()
        {
            // Starting quest, to resume information
            Singleton<QuestManager>
                .Instance.AddQuest(_journeyPreparationQuest);
            // Listeners setup 
            _testWeaponOnTrainingDummies =
                new UnitChannelDirectListener(TestWeaponOnTrainingDummies);
            // - Strike training dummies
            _strikeTrainingDummyCompleted = (o) =>
            {
                // Hits stop counting once the objective completes, so extra strikes add no
                // progress.
                _onDirectHitChannel.UnregisterListener(_testWeaponOnTrainingDummies);
                _notificationChannel.Raise(
                    "A warning signal rings out! Head to the North Gate and defend it before it's too late.");
                // - Pick Power
                _initialPowerUp.gameObject.SetActive(true);
            };
            // The lambda is kept in a field so OnDestroy can remove this exact delegate.
            _strikeTrainingDummyObjective.OnComplete.AddListener(_strikeTrainingDummyCompleted);
            // - Get to the North Border
            _northTownExitPassage.OnPassageExit.AddListener(CompleteExitTownObjective);

            // Registered after the completion handler is attached, so any completion reached
            // through hits already has its handler in place.
            _onDirectHitChannel.RegisterListener(_testWeaponOnTrainingDummies);
        }

        /// <summary>
        /// The channel and the objective outlive the scene, so what this quest hung on them is
        /// taken off with it.
        /// </summary>
        private void OnDestroy()
        {
            _onDirectHitChannel.UnregisterListener(_testWeaponOnTrainingDummies);
            _strikeTrainingDummyObjective.OnComplete.RemoveListener(_strikeTrainingDummyCompleted);
        }

        public void PowerPicked(Interactable powerUp)
        {
            _pickPowerObjective.Complete();
            // Opening the passage here ties leaving town to picking the power. Leaving sets the
            // passage back to unavailable.
            _northTownExitPassage.SetState(PassageState.Available);
        }

        private void CompleteExitTownObjective()
        {
            _exitTownObjective.Complete();
            _northTownExitPassage.SetState(PassageState.Unavailable);
        }

        private void TestWeaponOnTrainingDummies(Unit unit)
        {
            // Each direct hit on any of the three dummies adds 1 progress; hits on other units are
            // ignored.
            if (unit == _trainingDummy1 || unit == _trainingDummy2 || unit == _trainingDummy3)
            {
                _strikeTrainingDummyObjective.Progress(1f);
            }
        }
    }
}
