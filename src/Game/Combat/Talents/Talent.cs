/*
 * Empower stores the player and talent definition before calling InitPower, so each subclass can
 * use both there, for example to hook its Use to OnSkillUsed.
 */
using NorraVan.Game.Data;
using NorraVan.Game.Player;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public abstract class Talent : MonoBehaviour
    {
        protected PlayerAvatar _player;
        protected TalentDefinition _talentDefinition;

        protected abstract void InitPower();

        public void Empower(PlayerAvatar player, TalentDefinition talentDefinition)
        {
            _talentDefinition = talentDefinition;
            _player = player;
            InitPower();
        }
    }
}
