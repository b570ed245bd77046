/*
 * Stores a condition, an action and an expected result; Test runs the action only when the
 * condition currently returns that result and the action is not null.
 */
using System;
using UnityEngine;

public class DoIfCondition
{
    System.Func<bool> _condition;
    System.Action _action;
    private bool checkFor;

    public DoIfCondition(System.Func<bool> condition, System.Action action, bool conditionValue)
    {
        _condition = condition;
        _action = action;
        checkFor = conditionValue;
    }

    public void Test()
    {
        if (_condition() == checkFor && _action != null) _action();
    }
}
