// Stand-in for Feel (MoreMountains.Feedbacks, MoreMountains.Tools): feedback players play the feedbacks beside them; the progress bar holds its value. Plain replacement so the game's code runs.
using System;
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public class MMFeedbacks : MonoBehaviour
    {
        /// <summary>Plays the feedbacks placed on the same object, at its position.</summary>
        public virtual void PlayFeedbacks()
        {
            foreach (MMF_Feedbacks feedback in GetComponents<MMF_Feedbacks>())
                feedback.Play(transform.position);
        }
    }

    public class MMF_Player : MMFeedbacks
    {
    }

    /// <summary>One feedback, a component beside its player.</summary>
    public abstract class MMF_Feedbacks : MonoBehaviour
    {
        public void Play(Vector3 position, float intensity = 1.0f)
        {
            if (isActiveAndEnabled)
                CustomPlayFeedback(position, intensity);
        }

        protected abstract void CustomPlayFeedback(Vector3 position, float intensity = 1.0f);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class FeedbackHelpAttribute : Attribute
    {
        public FeedbackHelpAttribute(string helpText)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class FeedbackPathAttribute : Attribute
    {
        public FeedbackPathAttribute(string path)
        {
        }
    }
}

namespace MoreMountains.Tools
{
    public class MMProgressBar : MonoBehaviour
    {
        /// <summary>The shown fill, 0..1; the bar jumps to its target at once.</summary>
        public float BarProgress;

        /// <summary>Nothing to reset: the bar has no animation here.</summary>
        public void Initialization()
        {
        }

        public void UpdateBar01(float normalizedValue)
        {
            BarProgress = Mathf.Clamp01(normalizedValue);
        }
    }
}
