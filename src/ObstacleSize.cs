/*
 * Names three obstacle sizes, ordered from Small to VeryBig.
 */
using UnityEngine;

public enum ObstacleSize
    {
        Small,
        Big,
        VeryBig
    }
