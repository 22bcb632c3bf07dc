/*
 * A member-less PropertyAttribute that only tags serialized fields for Unity.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
