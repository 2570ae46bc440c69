// Stand-in for UnityEngine.Serialization (Unity engine): FormerlySerializedAs, an inspector rename marker. Plain replacement so the game's code runs.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) => this.oldName = oldName;
        public string oldName { get; }
    }
}
