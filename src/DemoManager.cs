/*
 * Demo controls for the scene: reloading the active scene, slowing game time, and a test hit where
 * the player avatar damages three training dummies with different odds.
 */
using NorraVan.Game.AI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NorraVan
{
    public class DemoManager : MonoBehaviour
    {
        [SerializeField] private WorldState _worldState;
        [SerializeField] private Unit _trainingDummy1;
        [SerializeField] private Unit _trainingDummy2;
        [SerializeField] private Unit _trainingDummy3;

        public void ReloadScene()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        public void Hit()
        {
            // Random.value lies in [0, 1]. So the first dummy is hit about 60% of the time, the
            // second on every call and the third about 20% of the time, each for 10 damage.
            if (Random.value < 0.6f)
            {
                _worldState.PlayerAvatar.Stats.DealDamage(_trainingDummy1, 10f);
            }
            _worldState.PlayerAvatar.Stats.DealDamage(_trainingDummy2, 10f);
            if (Random.value < 0.2f)
            {
                _worldState.PlayerAvatar.Stats.DealDamage(_trainingDummy3, 10f);
            }
        }

        public void ReduceScale()
        {
            // A time scale of 0.1 runs scaled time at a tenth of normal speed until something sets
            // it back.
            Time.timeScale = 0.1f;
        }
    }
}
