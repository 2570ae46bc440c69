/*
 * Shared asset that holds the units currently in range as an observable list. NewSelection applies
 * a diff instead of replacing the list, so observers are told only about units that left or
 * entered.
 */
using System.Collections.Generic;
using System.Linq;
using NorraVan.Game.AI;
using UnityEngine;
using Rendering = UnityEngine.Rendering;

namespace NorraVan.Game.Data {
    [CreateAssetMenu(menuName = "Game/Data/UnitsInRange")]
    public class UnitsInRange : ScriptableObject {
        public Rendering.ObservableList<Unit> Units => _selectedUnits;

        /// <summary>
        /// Removals run before additions; a unit in both lists is left untouched, and a unit listed
        /// twice in newUnits but not yet selected is added twice.
        /// </summary>
        public void NewSelection(List<Unit> newUnits) {
            List<Unit> toRemove = _selectedUnits.Where(u => !newUnits.Contains(u)).ToList();
            List<Unit> toAdd = newUnits.Where(u => !_selectedUnits.Contains(u)).ToList();

            toRemove.ForEach(u => _selectedUnits.Remove(u));
            toAdd.ForEach(u => _selectedUnits.Add(u));
        } 

        private readonly Rendering.ObservableList<Unit> _selectedUnits = new();
    }
}
