using System;
using UnityEngine;

/// <summary>
/// Marks a field that GenericExtension.CopyToTemp leaves out of the copy.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class UncopyableAttribute : Attribute
{
}
