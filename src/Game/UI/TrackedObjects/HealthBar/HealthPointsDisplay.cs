/*
 * Shows a tracked unit's current health as a whole number under its health bar. When the game
 * settings turn health points off, the container is hidden once at construction, but the text
 * still updates.
 */
using NorraVan.Game.AI;
using TMPro;
using UnityEngine;

namespace NorraVan.Game.UI.TrackedObjects.HealthBar
{
  public class HealthPointsDisplay
  {
    RectTransform _container;
    TMP_Text _healthPoints;
    HealthBar _healthBar;
    GameSettings _settings;

    public HealthPointsDisplay(HealthBar healthBar, RectTransform container, TMP_Text healthPoints, GameSettings settings)
    {
      _healthBar = healthBar;
      _healthPoints = healthPoints;
      _container = container;
      _settings = settings;

      if (!_settings.ShowHealthPoints)
      {
        _container.gameObject.SetActive(false);
      }
    }

    public void Update(float currentHealth)
    {
      _healthPoints.text = currentHealth.ToString("0");
    }
  }
}
