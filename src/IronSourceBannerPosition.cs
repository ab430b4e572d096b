/*
 * Banner placement values; numbering starts at 1, so zero maps to no member.
 */
using UnityEngine;

public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2,
}
