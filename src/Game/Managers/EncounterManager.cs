/*
 * Runs the current waved encounter. It stores the encounter, subscribes to its wave-complete and
 * finished events, starts a looping FMOD combat music instance attached to the player avatar,
 * announces the start and starts the first wave. Progress and completion are passed on through
 * this manager's own events, and on finish the music fades out and the encounter's listeners are
 * removed. The music instance is created only in Start, so StartEncounter relies on Start having
 * already run.
 */
using System;
using NorraVan.Game.AI;
using NorraVan.Game.Data;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.Events;
using FMODUnity;
using FMOD.Studio;
using Random = UnityEngine.Random;

namespace NorraVan.Game.Managers
{
    public class EncounterManager : Singleton<EncounterManager>
    {
        public UnityEvent<WavedEncounter> OnEncounterStarted = new();
        public UnityEvent<WavedEncounter> OnEncounterProgress = new();
        public UnityEvent<WavedEncounter> OnEncounterCompleted = new();
        
        [SerializeField] private WorldState _worldState;
        [SerializeField] private EventReference _combatLoopEventReference;
        [SerializeField] private EventReference _combatLoopBossfightEventReference;
        
        private FMOD.Studio.EventInstance _combatLoop;
        private WavedEncounter _wavedEncounter;

        private void Start()
        {
            var eventReference = _combatLoopEventReference;
            if (Random.value > 0.1f)
                eventReference = _combatLoopBossfightEventReference;
            
            _combatLoop = FMODUnity.RuntimeManager.CreateInstance(eventReference);
        }

        public void StartEncounter(WavedEncounter wavedEncounter)
        {
            _wavedEncounter = wavedEncounter;
            _wavedEncounter.OnFinished.AddListener(EncounterFinished);
            _wavedEncounter.OnWaveComplete.AddListener(EncounterProgress);
            
            // Attaching the loop to the avatar's transform makes the music's 3D position follow
            // the player. The avatar is read when the encounter starts, so the player must already
            // be loaded.
            FMODUnity.RuntimeManager.AttachInstanceToGameObject(_combatLoop, _worldState.PlayerAvatar.transform);
            _combatLoop.start();
            
            OnEncounterStarted.Invoke(_wavedEncounter);
            _wavedEncounter.StartWave();
        }

        private void EncounterProgress() => OnEncounterProgress.Invoke(_wavedEncounter);
        
        private void EncounterFinished()
        {
            _combatLoop.stop(STOP_MODE.ALLOWFADEOUT);
            _wavedEncounter.OnFinished.RemoveListener(EncounterFinished);
            _wavedEncounter.OnWaveComplete.RemoveListener(EncounterProgress);
            OnEncounterCompleted.Invoke(_wavedEncounter);
        }
    }
}
