/*
 * DamageableProperty subtype that adds no members.
 */
using UnityEngine;

public class DamageableGate : DamageableProperty
{
}
