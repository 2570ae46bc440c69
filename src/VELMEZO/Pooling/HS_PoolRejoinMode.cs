/*
 * Pool rejoin mode, either Manual or Auto.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace VELMEZO.Pooling {
    public enum HS_PoolRejoinMode {
        Manual,
        Auto
    }

}
