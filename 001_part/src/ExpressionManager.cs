using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the expressions made in the expression editor. The editor lists them in this order and
/// addresses them by that index. They are kept in the settings, and while an expression's key is
/// held its weights fade in over its time, and out again on release.
/// </summary>
public class ExpressionManager : MonoBehaviour
{
    [SerializeField] private List<Tracking.Expression> expressions = new List<Tracking.Expression>();

    // How far each expression has faded in, from 0 to 1.
    private Dictionary<Tracking.Expression, float> rates = new Dictionary<Tracking.Expression, float>();

    /// <summary>
    /// Loaded in Awake so the editor's Start lists them; renderers are found again by name on the
    /// loaded avatar.
    /// </summary>
    private void Awake()
    {
        if (!ConfigSaver.instance.ConfigExists)
            return;

        expressions.AddRange(ConfigSaver.instance.configuration.expressions);
        SkinnedMeshRenderer[] renderers = LoadAvatar.avatarIk.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (Tracking.Expression expression in expressions)
        {
            for (int i = 0; i < expression.morphArray.Length; i++)
            {
                expression.morphArray[i].meshRenderer = System.Array.Find(renderers, r => r.gameObject.name == expression.morphArray[i].rendererName);
            }
        }
    }

    /// <summary>
    /// Weights are written only when the rate moves, so an idle expression leaves the meshes alone.
    /// </summary>
    private void Update()
    {
        foreach (Tracking.Expression expression in expressions)
        {
            rates.TryGetValue(expression, out float rate);
            float newRate;
            if (Input.GetKey(expression.key))
                newRate = expression.time == 0 ? 1 : Mathf.Min(1, rate + Time.deltaTime / expression.time);
            else
                newRate = expression.time == 0 ? 0 : Mathf.Max(0, rate - Time.deltaTime / expression.time);

            if (newRate == rate)
                continue;

            rates[expression] = newRate;
            foreach (Tracking.Expression.MorphArray morph in expression.morphArray)
            {
                for (int j = 0; j < morph.morphValues.Length; j++)
                {
                    morph.meshRenderer.SetBlendShapeWeight(j, morph.morphValues[j] * newRate);
                }
            }
        }
    }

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
        ConfigSave();
    }

    public void ReplaceExpression(Tracking.Expression expression, int index)
    {
        expressions[index] = expression;
        ConfigSave();
    }

    /// <summary>
    /// Later expressions move down one index, as their rows in the editor do.
    /// </summary>
    public void DeleteExpression(int index)
    {
        expressions.RemoveAt(index);
        ConfigSave();
    }

    private void ConfigSave()
    {
        ConfigSaver.instance.configuration.expressions = expressions.ToArray();
        ConfigSaver.instance.SaveConfig();
    }
}
