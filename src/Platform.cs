/*
 * Target platforms: any platform, desktop or handheld.
 */
using UnityEngine;

public enum Platform {
    Any,
    Desktop,
    Handheld
}
