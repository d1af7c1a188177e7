/*
 * Checks FloatVariable arithmetic and how FloatReference chooses between its constant and its
 * variable. With other = 2, the variable goes 2, 5, 7, and the reference reads 4 until UseConstant
 * is false.
 */
using UnityEngine;
using Xunit;

public class FloatVariableTests
{
    [Fact]
    public void VariablesChangeAndReferencesReadTheirSource()
    {
        var variable = ScriptableObject.CreateInstance<FloatVariable>();
        var other = ScriptableObject.CreateInstance<FloatVariable>();
        other.SetValue(2);
        variable.SetValue(other);
        variable.ApplyChange(3);
        variable.ApplyChange(other);
        Assert.Equal(7, variable.Value);

        var reference = new FloatReference(4) { Variable = variable };
        Assert.Equal(4, (float)reference);
        reference.UseConstant = false;
        Assert.Equal(7, (float)reference);
    }
}
