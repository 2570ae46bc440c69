// Stand-in for WalldoffStudios Indicators: aim indicators that show, fill over their fill time and report the end. Plain replacement so the game's code runs.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace WalldoffStudios.Indicators
{
    /// <summary>The indicator's shape and timing, set by the game before showing it.</summary>
    public class IndicatorSettings : MonoBehaviour
    {
        public float RadialSize = 1f;
        public float Range = 1f;
        public float FillTime = 1f;

        public void SetRadialSize(float size) => RadialSize = size;

        public void SetRange(float range) => Range = range;

        public void SetFillTime(float time) => FillTime = time;
    }

    /// <summary>
    /// AnimateFillAmount fills FillAmount 0→1 over the settings' FillTime (scaled time), then sets
    /// IsFillingDone and raises OnFillEnded. Settings: the field, or the IndicatorSettings on this object.
    /// </summary>
    public abstract class Indicator : MonoBehaviour
    {
        public IndicatorSettings Settings;
        public readonly UnityEvent OnFillEnded = new();

        public bool IsAiming { get; private set; }
        public float FillAmount { get; private set; }
        public bool IsFillingDone { get; private set; }

        public void ToggleAim(bool aim) => IsAiming = aim;

        public void AnimateFillAmount()
        {
            if (Settings == null)
                Settings = GetComponent<IndicatorSettings>();
            Engine.Ticked -= Fill;
            FillAmount = 0f;
            IsFillingDone = false;
            Engine.Ticked += Fill;
        }

        private void Fill()
        {
            if (this == null)
            {
                Engine.Ticked -= Fill;
                return;
            }
            float fillTime = Settings != null ? Settings.FillTime : 0f;
            FillAmount = fillTime > 0f ? Mathf.Min(1f, FillAmount + Time.deltaTime / fillTime) : 1f;
            if (FillAmount < 1f)
                return;
            Engine.Ticked -= Fill;
            IsFillingDone = true;
            try
            {
                OnFillEnded.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public class TargetIndicator : Indicator
    {
    }

    public class LineIndicator : Indicator
    {
    }
}
