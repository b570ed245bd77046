/*
 * Field-only attribute that carries a group name for the marked field.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class ExposeAttribute : Attribute
{
    public string fieldGroup;

    public ExposeAttribute(string fieldGroup)
    {
        this.fieldGroup = fieldGroup;
    }
}
