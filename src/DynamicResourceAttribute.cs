/*
 * Empty PropertyAttribute that marks fields and carries no data.
 */
using UnityEngine;

public class DynamicResourceAttribute : PropertyAttribute
{
}
