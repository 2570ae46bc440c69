/*
 * A health bar for one unit, drawn on a screen canvas and moved each frame to follow the unit's
 * focus point. Assign subscribes to the unit's armor, health, stacks, status and death events,
 * pushes their current values through BeforeObjectShow and activates the bar. Unassign, or the
 * unit's death, removes those listeners and deactivates it. Start builds helper objects that keep
 * a reference back to this bar and read Tracked through it: the protected frame, five stack
 * displays, the status progress bar, the health point text and the status text. A null Tracked
 * marks the bar as free, which is how the pool finds reusable bars.
 */
using MoreMountains.Tools;
using NorraVan.Game.AI;
using NorraVan.Game.ChannelSystem.Types;
using NorraVan.Game.Combat.Effects;
using NorraVan.Game.Combat.Effects.Protected;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NorraVan.Game.UI.TrackedObjects.HealthBar
{
  public class HealthBar : MonoBehaviour
  {
    [SerializeField] WorldState _player;
    [SerializeField] GameSettings _settings;
    [SerializeField] MMProgressBar _progressBar;
    [SerializeField] GameObject _barContainer;
    [SerializeField] ProtectedEffectDefinition _protectedEffectDefinition;
    /// <summary>
    /// Null when the bar is free; IsAssigned and the helper objects read it.
    /// </summary>
    public Unit Tracked { get; private set; }

    /// <summary>
    /// Alpha that RenderTargetedUnitOpacity gives to bars whose unit is not the passed target.
    /// </summary>
    [SerializeField] [Range(0, 1)] float _notTargetedUnitOpacity;
    [SerializeField] CanvasGroup _canvasGroup;

    RectTransform _rectTransform;

    /// <summary>
    /// True from Assign until the next UpdatePosition, so a newly assigned bar jumps to its unit
    /// instead of sliding from where it last was.
    /// </summary>
    bool _firstTime = false;
    /// <summary>
    /// Lerp fraction applied per LateUpdate, not per second: 0.5 closes half of the remaining gap
    /// each frame.
    /// </summary>
    [SerializeField] float _smoothSpeed = .5f;
    RectTransform _barRectTransform;

    [SerializeField] RectTransform _channelBarContainer;
    [SerializeField] Image _fillImage;
    StatusProgressBar _statusProgressBar;

    [SerializeField] TextMeshProUGUI _statusText;
    [SerializeField] CanvasGroup _statusTextOpacity;
    StatusTextDisplay _statusTextDisplay;

    [SerializeField] RectTransform _healthPointContainer;
    [SerializeField] TMP_Text _healthPointText;
    HealthPointsDisplay _healthPointsDisplay;

    [SerializeField] GameObject _protectedDisplay;
    [SerializeField] GameObject _invulnerableDisplay;
    [SerializeField] TMP_Text _armorValue;
    ProtectedFrame _protectedFrame;

    [SerializeField] RectTransform _stacksContainer;
    [SerializeField] GameObject _bleedStacksContainer;
    StackableDisplay _bleedStacksDisplay;
    [SerializeField] GameObject _burnStacksContainer;
    StackableDisplay _burnStacksDisplay;
    [SerializeField] GameObject _freezeStacksContainer;
    StackableDisplay _freezeStacksDisplay;
    [SerializeField] GameObject _conduitStacksContainer;
    StackableDisplay _conduitStacksDisplay;
    [SerializeField] GameObject _poisonStacksContainer;
    StackableDisplay _poisonStacksDisplay;

    Vector2 _screenPoint;

    /// <summary>
    /// Set by the pool when the bar is created; UpdatePosition needs both before the first
    /// LateUpdate of an assigned bar.
    /// </summary>
    public Canvas Canvas { get; set; }
    public UnityEngine.Camera MainCamera { get; set; }

    public bool IsAssigned => Tracked != null;
    Vector3 TrackedObjectPosition => Tracked.HealthBarSystem.FocusPoint.position;
    /// <summary>
    /// Screen pixels are divided by this to get the canvas units used for anchoredPosition.
    /// </summary>
    float ScaleFactor => Canvas.scaleFactor;

    /// <summary>
    /// Builds each helper once; every helper keeps this bar so it can read Tracked later.
    /// </summary>
    void Start()
    {
      _rectTransform = transform as RectTransform;
      _barRectTransform = _barContainer.transform as RectTransform;
      _protectedFrame = new ProtectedFrame(this, _protectedDisplay, _invulnerableDisplay, _armorValue);
      _bleedStacksDisplay = new StackableDisplay(this, _bleedStacksContainer);
      _burnStacksDisplay = new StackableDisplay(this, _burnStacksContainer);
      _freezeStacksDisplay = new StackableDisplay(this, _freezeStacksContainer);
      _conduitStacksDisplay = new StackableDisplay(this, _conduitStacksContainer);
      _poisonStacksDisplay = new StackableDisplay(this, _poisonStacksContainer);
      _statusProgressBar = new StatusProgressBar(this, _channelBarContainer, _fillImage);
      _healthPointsDisplay = new HealthPointsDisplay(this, _healthPointContainer, _healthPointText, _settings);
      _statusTextDisplay = new StatusTextDisplay(this, _statusTextOpacity, _statusText);
    }

    /// <summary>
    /// Listeners are added on every assign and removed when the bar is released.
    /// </summary>
    public void Assign(Unit track)
    {
      name = "HealthBar: " + track.name;
      Tracked = track;
      _firstTime = true;
      // Subscriptions are made on each assign; BeforeObjectHide removes the same five, so a reused
      // bar stops reacting to its previous unit.
      Tracked.Stats.Armor.OnValueChange.AddListener(HandleArmorDisplay);
      Tracked.Stats.ObservableHealth.OnValueChanged.AddListener(UpdateHealthBar);
      Tracked.EffectsSystem.OnStacksChanged.AddListener(UpdateStacksDisplay);
      Tracked.OnNewStatus.AddListener(ShowNewStatus);
      // The unit's death runs Unassign, which clears Tracked and frees the bar for the pool.
      track.Stats.OnDeath.AddListener(Unassign);

      // Called after Tracked is set, because BeforeObjectShow and the helpers read Tracked rather
      // than the argument.
      BeforeObjectShow(track);

      Show();
    }
    public void Unassign()
    {
      // Listeners are removed before Tracked is cleared, since BeforeObjectHide reaches the unit
      // through Tracked.
      BeforeObjectHide();
      Tracked = null;
      Hide();
    }

    private void LateUpdate()
    {
      if (!gameObject.activeSelf)
      {
        return;
      }

      // An active bar without a unit hides itself here instead of following nothing.
      if (!IsAssigned)
      {
        Hide();
        return;
      }

      UpdatePosition();
      // Keeps the inner bar at the origin of the moving root, so only the root's position tracks
      // the unit.
      _barRectTransform.anchoredPosition = new Vector2(0, 0);
      _statusProgressBar.Update();
    }

    void ShowNewStatus(string status)
    {
      _statusTextDisplay.DisplayText(status);
    }

    void UpdateStacksDisplay(Stacks stacks)
    {
      // A stack kind not listed here leaves every display unchanged.
      switch (stacks.Effect)
      {
        case StackableEffect.Bleed:
          _bleedStacksDisplay.Update(stacks.Amount);
          break;
        case StackableEffect.Burn:
          _burnStacksDisplay.Update(stacks.Amount);
          break;
        case StackableEffect.Freeze:
          _freezeStacksDisplay.Update(stacks.Amount);
          break;
        case StackableEffect.Conduit:
          _conduitStacksDisplay.Update(stacks.Amount);
          break;
        case StackableEffect.Poison:
          _poisonStacksDisplay.Update(stacks.Amount);
          break;
      }
    }

    void HandleArmorDisplay(float newValue)
    {
      _protectedFrame.Update(newValue);
    }

    void UpdateHealthBar(float value)
    {
      // Guards the read of Tracked when no unit is assigned.
      if (!IsAssigned)
      {
        return;
      }

      _progressBar.UpdateBar01(Tracked.HealthPercentage);

      _healthPointsDisplay.Update(value);
    }

    /// <summary>
    /// Called with the targeted unit. The bar for that unit is fully opaque at full scale; every
    /// other assigned bar uses _notTargetedUnitOpacity and is squashed to 70% height.
    /// </summary>
    public void RenderTargetedUnitOpacity(Unit unit)
    {
      if (!IsAssigned)
      {
        return;
      }

      if (Tracked == unit)
      {
        _canvasGroup.alpha = 1;
        transform.localScale = new Vector3(1, 1, 1);
        return;
      }

      _canvasGroup.alpha = _notTargetedUnitOpacity;
      transform.localScale = new Vector3(1, .7f, 1);
    }

    void UpdatePosition()
    {
      // Example: a focus point that projects to (960, 540) with a scale factor of 2 gives an
      // anchored position of (480, 270).
      var point = MainCamera.WorldToScreenPoint(TrackedObjectPosition);
      _screenPoint = new Vector2(point.x / ScaleFactor, point.y / ScaleFactor);

      if (_firstTime)
      {
        _rectTransform.anchoredPosition = _screenPoint;
      }
      else
      {
        // Example with _smoothSpeed 0.5: a current x of 100 and a target of 200 gives 150, then
        // 175, so the bar trails a moving unit and settles over a few frames.
        _rectTransform.anchoredPosition = SmoothPosition(_rectTransform.anchoredPosition, _screenPoint);
      }

      _firstTime = false;
    }

    Vector2 SmoothPosition(Vector2 cur, Vector2 des)
    {
      return Vector2.Lerp(cur, des, _smoothSpeed);
    }

    /// <summary>
    /// Initial stack counts are pulled only for bleed, burn and conduit. Freeze and poison start at
    /// zero and wait for a change event.
    /// </summary>
    protected void BeforeObjectShow(Unit track)
    {
      UpdateHealthBar(Tracked.Stats.ObservableHealth.Value);
      HandleArmorDisplay(Tracked.Stats.Armor.Value);

      UpdateStacksDisplay(Tracked.EffectsSystem.GetStacks(StackableEffect.Bleed));
      UpdateStacksDisplay(Tracked.EffectsSystem.GetStacks(StackableEffect.Burn));
      UpdateStacksDisplay(Tracked.EffectsSystem.GetStacks(StackableEffect.Conduit));
      // Built with only Effect set, so Amount keeps its default value.
      UpdateStacksDisplay(new Stacks { Effect = StackableEffect.Freeze });
      UpdateStacksDisplay(new Stacks { Effect = StackableEffect.Poison });
    }

    /// <summary>
    /// Unity's null check on Tracked makes this do nothing when no unit is assigned or the unit's
    /// object has been destroyed.
    /// </summary>
    protected void BeforeObjectHide()
    {
      if (Tracked)
      {
        Tracked.Stats.OnDeath.RemoveListener(Unassign);
        Tracked.Stats.Armor.OnValueChange.RemoveListener(HandleArmorDisplay);
        Tracked.Stats.ObservableHealth.OnValueChanged.RemoveListener(UpdateHealthBar);
        Tracked.EffectsSystem.OnStacksChanged.RemoveListener(UpdateStacksDisplay);
        Tracked.OnNewStatus.RemoveListener(ShowNewStatus);
      }
    }

    void Show()
    {
      gameObject.SetActive(true);
      _canvasGroup.alpha = 1;
    }
    /// <summary>
    /// Also removes listeners, so a hide started from LateUpdate leaves no subscriptions behind.
    /// After Unassign, the second BeforeObjectHide call skips because Tracked is already null.
    /// </summary>
    void Hide()
    {
      _firstTime = false;
      BeforeObjectHide();
      gameObject.SetActive(false);
      _canvasGroup.alpha = 0;
    }
  }
}
