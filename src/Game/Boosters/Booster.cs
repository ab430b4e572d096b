/*
 * Six booster kinds, used as keys by booster status and pause-dialog calls.
 */
using System;

namespace Game.Boosters {
    [Serializable]
    public enum Booster {
        NeatCooking,
        JazzBand,
        MasterChef,
        MoreVisitors,
        MoreTime,
        SecondChance,
    }
}
