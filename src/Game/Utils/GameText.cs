/*
 * Builds rich-text strings for ability stats. ApplyUnits turns a number into text with a unit
 * suffix chosen by stat type, and Format wraps text in a color tag whose color GetColor picks for
 * the same type. SimpleFormat returns the unit text without a color. The DamageType overload
 * colors the damage type's name with the damage color.
 */
using System;
using NorraVan.Game.Combat;
using NorraVan.Game.Data;
using UnityEngine;

namespace NorraVan.Game.Utils
{
  public class GameText
  {
    /// <summary>
    /// Fallback color for types not listed in GetColor. Only RGB reaches the tags, so the alpha of
    /// these colors is never used.
    /// </summary>
    static Color32 CLR_MISC = new Color32(100, 150, 150, 255);
    static Color32 CLR_DAMAGE = new Color32(196, 30, 58, 255);
    static Color32 CLR_DURATION = new Color32(255, 124, 10, 255);
    static Color32 CLR_EFFECTIVENESS = new Color32(255, 215, 100, 255);
    static Color32 CLR_RANGE = new Color32(63, 199, 235, 255);
    static Color32 CLR_BUFF = new Color32(163, 48, 201, 255);
    static Color32 CLR_HEALING = new Color32(0, 255, 152, 255);

    public static string Format(DamageType damageType)
    {
      return Format(damageType.ToString() + " Damage", AbilityStatType.DamageType);
    }

    public static string SimpleFormat(float value, AbilityStatType type)
    {
      return ApplyUnits(value, type);
    }

    public static string Format(float value, AbilityStatType type)
    {
      return Format(ApplyUnits(value, type), type);
    }

    static string ApplyUnits(float value, AbilityStatType type)
    {
      switch (type)
      {
        // Example: a Duration of 2.26 gives "2.3sec", and a Range of 7.6 gives "8m".
        case AbilityStatType.Interval: return string.Format("{0:0.0}sec", value);
        case AbilityStatType.Duration: return string.Format("{0:0.0}sec", value);
        case AbilityStatType.Area: return string.Format("{0:0}m", value);
        case AbilityStatType.Range: return string.Format("{0:0}m", value);
        // Fractions become percentages with no decimal format applied: 0.25 gives "25%", and 0.125
        // gives "12.5%".
        case AbilityStatType.StatBuff: return string.Format("{0}%", value * 100);
        case AbilityStatType.Effectiveness: return string.Format("{0}%", value * 100);
        case AbilityStatType.Healing: return string.Format("{0:0}", value);
        case AbilityStatType.PercentHealing: return string.Format("{0}%", value * 100);
        case AbilityStatType.Damage: return value.ToString("0");
        case AbilityStatType.PercentDamage: return string.Format("{0}%", value * 100);
        // Any other type, DamageType included, prints the raw value with no unit.
        default: return string.Format("{0}", value);
      }
    }

    public static string Format(string text, AbilityStatType type)
    {
      // ToHtmlStringRGB leaves out alpha, so tags carry six hex digits; a Damage stat becomes
      // <color=#C41E3A>text</color>.
      string color = ColorUtility.ToHtmlStringRGB(GetColor(type));
      return "<color=#" + color + ">" + text + "</color>";
    }

    public static string FormatUnit(string text)
    {
      // Always black, whatever the stat type.
      string color = "000000";
      return "<color=#" + color + ">" + text + "</color>";
    }

    public static Color32 GetColor(AbilityStatType type)
    {
      switch (type)
      {
        case AbilityStatType.Damage: return CLR_DAMAGE;
        case AbilityStatType.PercentDamage: return CLR_DAMAGE;
        case AbilityStatType.Duration: return CLR_DURATION;
        case AbilityStatType.Interval: return CLR_DURATION;
        case AbilityStatType.Effectiveness: return CLR_EFFECTIVENESS;
        case AbilityStatType.Range: return CLR_RANGE;
        case AbilityStatType.Area: return CLR_RANGE;
        case AbilityStatType.DamageType: return CLR_DAMAGE;
        case AbilityStatType.StatBuff: return CLR_BUFF;
        case AbilityStatType.Healing: return CLR_HEALING;
        case AbilityStatType.PercentHealing: return CLR_HEALING;
        default: return CLR_MISC;
      }
    }
  }
}
