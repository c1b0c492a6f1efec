/*
 * Declares a keypad-specific subtype of PlaySound with no members of its own.
 */
using UnityEngine;

public class KeypadSound : PlaySound {}
