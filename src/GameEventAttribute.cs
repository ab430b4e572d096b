/*
 * A marker attribute derived from PropertyAttribute, carrying no data, for tagging serialized
 * fields.
 */
using UnityEngine;

public class GameEventAttribute : PropertyAttribute { }
