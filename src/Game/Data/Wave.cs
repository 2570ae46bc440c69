/*
 * Serializable group of packs that spawn together as one wave; CombatRating and Count add up the
 * packs' values, giving 0 for an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NorraVan.Game.Data {
	[Serializable]
	public class Wave {
		[SerializeField] private List<WavePack> _wavePacks;
		public List<WavePack> Packs => _wavePacks;
		public float CombatRating => _wavePacks.Sum(w => w.CombatRating);
		public float Count => _wavePacks.Sum(w => w.Count);
	}
}
