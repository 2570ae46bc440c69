using DG.Tweening;
using TMPro;
using UnityEngine;

namespace NorraVan.Game.UI.TrackedObjects.HealthBar
{
  /// <summary>
  /// Flashes a status message: fade in over 0.15s, then out over 0.5s.
  /// </summary>
  public class StatusTextDisplay
  {
    CanvasGroup _canvasGroup;
    TMP_Text _text;
    HealthBar _healthBar;
    Tween _fade;

    public StatusTextDisplay(HealthBar healthBar, CanvasGroup canvasGroup, TMP_Text text)
    {
      _healthBar = healthBar;
      _canvasGroup = canvasGroup;
      _text = text;
    }

    /// <summary>
    /// A new message drops the fade of the previous one, so only one tween writes alpha.
    /// </summary>
    public void DisplayText(string text)
    {
      _text.text = text;

      _fade?.Kill();
      _fade = DOVirtual.Float(0, 1f, .15f, value =>
      {
        _canvasGroup.alpha = value;
      }).SetEase(Ease.OutCubic)
      .OnComplete(FadeOutText);
    }

    void FadeOutText()
    {
      _fade = DOVirtual.Float(1f, 0, .5f, value =>
      {
        _canvasGroup.alpha = value;
      }).SetEase(Ease.InCubic);
    }
  }
}
