/*
 * Carries a single healing amount and has no behaviour of its own.
 */
using NorraVan.Game.AI;
using NorraVan.Game.Data;
using NorraVan.Game.Helpers;
using NorraVan.Game.Helpers.PipedEvents;
using NorraVan.Game.Stats;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.Combat
{
    public class Heal
    {
        public float Amount;
    }
}
