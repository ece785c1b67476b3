/*
 * Declares a MonoBehaviour that has no fields or methods.
 */
using Localization;
using UnityEngine;
using UnityEngine.UI;

public class Nightmare : MonoBehaviour
{
}
