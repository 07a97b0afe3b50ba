/*
 * Touch handler with no overrides, so every hook keeps TouchableBehavior's defaults.
 */
using UnityEngine;

public class FlexTouchBehavior : TouchableBehavior
{

}
