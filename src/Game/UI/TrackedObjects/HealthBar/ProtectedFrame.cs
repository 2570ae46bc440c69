/*
 * Chooses what a health bar shows for protection: the invulnerable marker, the armor frame with
 * its value, or neither, based on the tracked unit's invulnerability and armor.
 */
using UnityEngine;
using TMPro;

namespace NorraVan.Game.UI.TrackedObjects.HealthBar
{
  public class ProtectedFrame
  {
    GameObject _protectedDisplay;
    GameObject _invulnerableDisplay;
    TMP_Text _armorValue;
    HealthBar _healthBar;

    public ProtectedFrame(HealthBar healthBar, GameObject protectedDisplay, GameObject invulnerableDisplay, TMP_Text armorValue)
    {
      _healthBar = healthBar;
      _protectedDisplay = protectedDisplay;
      _invulnerableDisplay = invulnerableDisplay;
      _armorValue = armorValue;
    }

    /// <summary>
    /// Invulnerability takes priority over armor, zero armor hides both displays, and any other
    /// value shows the frame with the value rounded, so 12.6 shows 13. Invulnerability is read from
    /// the unit, so it is only rechecked when an armor change calls this method.
    /// </summary>
    public void Update(float newArmorValue)
    {
      if (_healthBar.Tracked.Stats.IsInvulnerable)
      {
        ShowInvulnerable();
        return;
      }

      if (newArmorValue == 0)
      {
        HideInvulnerable();
        HideProtectedFrame();
        return;
      }

      HideInvulnerable();
      ShowProtectedFrame();
      _armorValue.text = string.Format("{0:0}", newArmorValue);
    }

    void ShowProtectedFrame()
    {
      _protectedDisplay.SetActive(true);
    }

    void ShowInvulnerable()
    {
      _protectedDisplay.SetActive(false);
      _invulnerableDisplay.SetActive(true);
    }

    void HideProtectedFrame()
    {
      _protectedDisplay.SetActive(false);
    }

    void HideInvulnerable()
    {
      _invulnerableDisplay.SetActive(false);
    }
  }
}
