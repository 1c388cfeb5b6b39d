/*
 * Declares the dialog lifecycle states and three water quality levels.
 */
using UnityEngine;
using UnityEngine.UI;

public enum DialogState
{
    None,
    Showing,
    Shown,
    Hiding,
    Hidden
}

public enum WaterQuality
{
    Low = 0,
    Medium= 1, 
    High =2,
}
