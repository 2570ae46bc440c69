/*
 * Polled from HealthBar.LateUpdate. Shows the channel bar only while the tracked unit has an
 * active status, and sets its fill to the status's remaining progress.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NorraVan.Game.UI.TrackedObjects.HealthBar
{
  public class StatusProgressBar
  {
    RectTransform _container;
    Image _fill;
    HealthBar _healthBar;

    public StatusProgressBar(HealthBar healthBar, RectTransform container, Image fill)
    {
      _healthBar = healthBar;
      _container = container;
      _fill = fill;
    }

    public void Update()
    {
      if (!_healthBar.IsAssigned)
      {
        return;
      }

      if (!_healthBar.Tracked.StatusSystem.IsStatusActive)
      {
        // Checking activeSelf first avoids calling SetActive every frame when the state has not
        // changed.
        if (_container.gameObject.activeSelf)
        {
          _container.gameObject.SetActive(false);
        }
        return;
      }

      if (!_container.gameObject.activeSelf)
      {
        _container.gameObject.SetActive(true);
      }

      _fill.fillAmount = _healthBar.Tracked.StatusSystem.ProgressLeft;
    }
  }

}
