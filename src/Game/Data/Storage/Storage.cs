/*
 * A generic asset base that serializes a list and exposes it directly through All. TalentStorage
 * is its concrete form for talent definitions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NorraVan.Game.Data.Storage
{
    public abstract class Storage<T> : ScriptableObject
    {
        [SerializeField]
        private List<T> _storage = new List<T>();

        /// <summary>
        /// Returns the same list instance, so additions made through All persist on the asset.
        /// </summary>
        public List<T> All => _storage;
    }

    [CreateAssetMenu(menuName = "Game/Storage/Talent")]
    public class TalentStorage : Storage<TalentDefinition>
    {
    }
}
