/*
 * Scripts an invasion event for one scene level. When that level loads, the invasion quest is
 * added and a waved encounter is started, and each completed wave advances the defend objective by
 * one. When the encounter finishes, the quest completes, both passages are blocked and a power-up
 * is enabled. Interacting with the power-up unlocks the passages again.
 */
using NorraVan.Game.Data;
using NorraVan.Game.Data.Level;
using NorraVan.Game.Data.Objectives;
using NorraVan.Game.Gameplay.Level;
using NorraVan.Game.Level.Interactable;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan {
    public class AuglenInvasion : MonoBehaviour {
        [SerializeField]
        private SceneLevel _sceneLevel;

        [SerializeField]
        private Quest _invasionQuest;

        [SerializeField]
        private Objective _defendObjective;

        [SerializeField]
        private Passage _cavePassage;
        
        [SerializeField]
        private Passage _mountainPassage;

        [SerializeField]
        private PowerUp _powerUp;

        [SerializeField]
        private WavedEncounter _wavedEncounter;

        private EncounterManager _encounterManager;

        private void Start() {
            _encounterManager = Singleton<EncounterManager>.Instance;
            Singleton<SceneLoadManager>.Instance.OnSceneLoaded.AddListener(SceneLoaded);
            _wavedEncounter.OnWaveComplete.AddListener(BumpWaveCounter);
            _powerUp.OnInteract.AddListener(_ => UnlockPassages());
            _wavedEncounter.OnFinished.AddListener(ShowReward);
        }

        private void ShowReward() {
            _invasionQuest.Complete();
            _mountainPassage.Block();
            _cavePassage.Block();
            _powerUp.gameObject.SetActive(true);
        }

        private void UnlockPassages() {
            _mountainPassage.Unlock();
            _cavePassage.Unlock();
        }

        private void SceneLoaded(SceneLevel scene) {
            // Scene-load events fire for every level, so only this component's level proceeds;
            // each load of it calls AddQuest and StartEncounter again.
            if (_sceneLevel != scene) {
                return;
            }
            AddQuest();
        }

        private void BumpWaveCounter() {
            _defendObjective.Progress(1);
        }

        private void AddQuest() {
            Singleton<QuestManager>.Instance.AddQuest(_invasionQuest);
            _encounterManager.StartEncounter(_wavedEncounter);
        }
    }
}
