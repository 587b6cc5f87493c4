using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the expressions made in the expression editor. The editor lists them in this order and
/// addresses them by that index.
/// </summary>
public class ExpressionManager : MonoBehaviour
{
    [SerializeField] private List<Tracking.Expression> expressions = new List<Tracking.Expression>();

    /// <summary>
    /// A copy, so the caller may add or delete while going through it.
    /// </summary>
    public Tracking.Expression[] GetAllExpressions()
    {
        return expressions.ToArray();
    }

    public Tracking.Expression GetExpression(int index)
    {
        return expressions[index];
    }

    public void AddExpression(Tracking.Expression expression)
    {
        expressions.Add(expression);
    }

    public void ReplaceExpression(Tracking.Expression expression, int index)
    {
        expressions[index] = expression;
    }

    /// <summary>
    /// Later expressions move down one index, as their rows in the editor do.
    /// </summary>
    public void DeleteExpression(int index)
    {
        expressions.RemoveAt(index);
    }
}
