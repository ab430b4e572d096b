/*
 * Inspector property attribute that carries no data of its own.
 */
using UnityEngine;

namespace GameKit.Extensions.Attributes
{
    public class EnumFlagsAttribute : PropertyAttribute 
    {
        public EnumFlagsAttribute() { }
    }
}
