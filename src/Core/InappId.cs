/*
 * An empty PropertyAttribute subclass that carries no data and only marks a serialized field.
 */
using UnityEngine;

namespace Core
{
    public class InappId : PropertyAttribute
    {
    }
}
