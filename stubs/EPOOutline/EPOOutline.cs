// Stand-in for Easy Performant Outline (EPOOutline): the outline component holds its settings. Plain replacement so the game's code runs.
using System;
using UnityEngine;

namespace EPOOutline
{
    public class Outlinable : MonoBehaviour
    {
        [Serializable]
        public class OutlineProperties
        {
            public bool Enabled = true;
            public Color Color = Color.yellow;
            public float DilateShift = 1f;
        }

        public OutlineProperties OutlineParameters = new();
    }
}
