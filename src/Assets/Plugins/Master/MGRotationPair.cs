/*
 * Holds one pair of Euler rotations, a start and an end, kept together.
 */
using System;
using UnityEngine;

[Serializable]
public class MGRotationPair
{
	public Vector3 from;

	public Vector3 to;
}
