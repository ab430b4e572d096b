/*
 * Declares an empty class in the analytics namespace with no members.
 */
using UnityEngine;

namespace Core.Analytics
{
    public class DelayedMetricaEventsSender
    {

    }
}
