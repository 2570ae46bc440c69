/*
 * Drives the player's status display: health bar and text, level text, dodge cooldown, and an
 * optional obsidian scales bar. Start binds to the player avatar at once if the world state
 * already has one, and otherwise waits for the world state to announce it. LoadPlayer then
 * subscribes to health, level and cooldown events and pushes their current values once. Update
 * only refreshes the cooldown countdown, and only after a player is bound. Once the obsidian
 * scales talent is learned, the effect's staggered damage is subtracted from the health bar, and
 * the scales bar is set to the unreduced health percentage.
 */
using MoreMountains.Tools;
using NorraVan.Game.AI;
using NorraVan.Game.Combat.Effects;
using NorraVan.Game.Combat.Effects.ObsidianScales;
using NorraVan.Game.Data;
using NorraVan.Game.Player;
using System;
using TMPro;
using UnityEngine;

namespace NorraVan.Game.UI
{
  public class PlayerHUD : MonoBehaviour
  {
    [SerializeField] MMProgressBar _hpBar;
    [SerializeField] MMProgressBar _obsidianScalesBar;
    [SerializeField] TMP_Text _hpText;
    [SerializeField] TMP_Text _levelText;
    [SerializeField] WorldState _worldState;
    [SerializeField] TMP_Text _cooldownTime;
    [SerializeField] GameObject _cooldownGroup;
    [SerializeField] UnityEngine.UI.Image _cooldownFade;
    [SerializeField] TalentDefinition _obsidianScalesTalent;
    [SerializeField] ObsidianScalesEffectDefinition _obsidianScales;

    ObsidianScalesEffect _obsidianScalesEffect;
    bool _obsidianScalesEnabled;
    /// <summary>
    /// Staggered damage last reported by the obsidian scales effect. It stays 0 until the talent is
    /// learned, so until then HealthChanged shows health unreduced.
    /// </summary>
    float _incomingDamage;
    private PlayerAvatar _player;
    /// <summary>
    /// Set at the end of LoadPlayer. Update checks it so cooldown polling never reads a null
    /// player.
    /// </summary>
    public bool _isPlayerLoaded;

    void Start()
    {
      _obsidianScalesBar.gameObject.SetActive(false);

      // The avatar may already exist when this HUD starts, so it binds now; otherwise LoadPlayer
      // runs from the introduction event.
      if (_worldState.IsPlayerLoaded)
      {
        LoadPlayer(_worldState.PlayerAvatar);
      }
      else
      {
        _worldState.OnPlayerAvatarIntroduced.AddListener(LoadPlayer);
      }
    }

    void LoadPlayer(PlayerAvatar player)
    {
      _player = player;
      _player.Stats.ObservableHealth.OnValueChanged.AddListener(HealthChanged);
      _player.Talents.CurrentLevel.OnValueChanged.AddListener(CurrentLevelUpdate);
      // Pushes the current values once so the HUD is correct before the first change event
      // arrives.
      HealthChanged(_player.Stats.Health);
      CurrentLevelUpdate(_player.Talents.CurrentLevel.Value);

      _player.DodgeCooldown.OnStart.AddListener(ShowDodgeCooldown);
      _player.DodgeCooldown.OnFinish.AddListener(HideDodgeCooldown);
      // Matches the group's visibility to the cooldown's state at bind time rather than waiting
      // for the next start or finish event.
      _cooldownGroup.SetActive(_player.DodgeCooldown.IsRunning);

      _isPlayerLoaded = true;
    }

    /// <summary>
    /// Only the obsidian scales talent does anything here. It reads _player's effects system, so
    /// LoadPlayer must have run first.
    /// </summary>
    public void TalentLearned(TalentDefinition talent)
    {
      if (talent == _obsidianScalesTalent)
      {
        _obsidianScalesBar.gameObject.SetActive(true);
        Effect effect = _player.EffectsSystem.Get(_obsidianScales);
        if (effect.GetType() == typeof(ObsidianScalesEffect))
        {
          _obsidianScalesEffect = effect as ObsidianScalesEffect;
        }
        _obsidianScalesEnabled = true;
        _obsidianScalesEffect.OnTotalStaggeredDamageChanged.AddListener(IncomingDamage);
      }
    }

    void Update()
    {
      if (!_isPlayerLoaded)
      {
        return;
      }

      UpdateDodgeCooldown();
    }

    void CurrentLevelUpdate(int level)
    {
      _levelText.text = level.ToString("0");
    }

    void HealthChanged(float value)
    {
      // Example: a value of 80 with 30 incoming staggered damage gives 50 on the bar, and 20 with
      // 30 incoming clamps to 0. The text below still shows the unreduced value, for example
      // 80/max.
      float health = MathF.Max(value - _incomingDamage, 0);
      _hpBar.UpdateBar01(_player.Stats.HealthPercentageFrom(health));
      _hpText.text = string.Format("{0:0}/{1:0}", value, _player.Stats.MaxHealth.Value);
      UpdateIncomingDamage();
    }

    void IncomingDamage(float value)
    {
      _incomingDamage = value;
      // Re-renders health with the new staggered amount, using the player's current health.
      HealthChanged(_player.Stats.Health);
      UpdateIncomingDamage();
    }

    void UpdateDodgeCooldown()
    {
      if (!_player.DodgeCooldown.IsRunning)
      {
        return;
      }

      // Format "0" rounds the remaining time to a whole number for the label.
      _cooldownTime.text = _player.DodgeCooldown.TimeLeft.ToString("0");
      _cooldownFade.fillAmount = _player.DodgeCooldown.Progress;
    }

    void UpdateIncomingDamage()
    {
      if (!_obsidianScalesEnabled)
      {
        return;
      }

      _obsidianScalesBar.UpdateBar01(_player.Stats.HealthPercentage);
    }

    void ShowDodgeCooldown()
    {
      _cooldownTime.text = _player.DodgeCooldown.TimeLeft.ToString("0");
      _cooldownGroup.SetActive(true);
    }

    void HideDodgeCooldown()
    {
      _cooldownGroup.SetActive(false);
    }
  }
}
