/*
 * Shows how many stacks of an effect a unit has as a row of icons. The container's existing
 * children serve as the icons; none are created.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NorraVan.Game.UI.TrackedObjects.HealthBar
{
  public class StackableDisplay
  {
    HealthBar _healthBar;
    GameObject _stackIconsContainer;
    List<GameObject> _stackIcons = new();

    public StackableDisplay(HealthBar healthBar, GameObject stackIconsContainer)
    {
      _healthBar = healthBar;
      _stackIconsContainer = stackIconsContainer;

      // Icons are collected once, at construction, and all start hidden, so children added later
      // are never shown.
      foreach (Transform icon in _stackIconsContainer.transform)
      {
        _stackIcons.Add(icon.gameObject);
        icon.gameObject.SetActive(false);
      }

      _stackIconsContainer.gameObject.SetActive(false);
    }

    public void Update(int numberOfStacks)
    {
      if (numberOfStacks == 0)
      {
        _stackIconsContainer.gameObject.SetActive(false);
        return;
      }

      if (!_stackIconsContainer.gameObject.activeSelf)
      {
        _stackIconsContainer.gameObject.SetActive(true);
      }

      // Counts above the number of icons are capped: with 5 icons, 8 stacks shows all 5, while 3
      // stacks shows the first 3.
      numberOfStacks = Mathf.Clamp(numberOfStacks, 0, _stackIcons.Count);

      for (int i = 0; i < _stackIcons.Count; i++)
      {
        _stackIcons[i].SetActive((i < numberOfStacks));
      }
    }
  }
}
