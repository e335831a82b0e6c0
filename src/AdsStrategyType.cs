/*
 * Serializable enum ranking ad strategies from None at 0 up to Aggressive at 3.
 */
using System;
using UnityEngine;

[Serializable]
public enum AdsStrategyType
{
	None = 0,
	Basic = 1,
	Medium = 2,
	Aggressive = 3
}
