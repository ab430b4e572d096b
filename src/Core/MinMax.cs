/*
 * Serializable pair of float bounds. Delta is Max minus Min, so it is negative when Min exceeds
 * Max.
 */
using System;
using UnityEngine;

namespace Core
{
    //параметр со случайным диапазонным значением
    [Serializable]
    public struct MinMax
    {
        public float Min;
        public float Max;

        public float Delta { get { return Max - Min; } }

        public override string ToString()
        {
            return "[ " + Min + " " + Max + " ]";
        }
    }

}
