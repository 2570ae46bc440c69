using UnityEngine;
using MoreMountains.Feedbacks;
using FMODUnity;

namespace NorraVan.Feel
{
    /// <summary>
    /// This feedback plays an FMOD event once at the feedback's position
    /// </summary>
    [AddComponentMenu("")]
    [FeedbackHelp("Event Feedback")]
    [FeedbackPath("FMOD")]
    public class SoundEventFeedback : MMF_Feedbacks
    {
        [SerializeField]
        private EventReference _eventName;
        protected override void CustomPlayFeedback(Vector3 position, float intensity = 1.0f)
        {
            // An unassigned event reference is skipped rather than passed to FMOD.
            if (_eventName.IsNull)
                return;

            // Fire-and-forget at the given position; intensity is ignored.
            RuntimeManager.PlayOneShot(_eventName, position);
        }
    }
}
