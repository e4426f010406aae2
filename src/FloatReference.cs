/*
 * Reads the inline constant or a shared FloatVariable, as UseConstant picks; assignments are
 * dropped.
 */
using System;
using UnityEngine;

[Serializable]
public class FloatReference
{
    public bool UseConstant = true;
    public float ConstantValue;
    public FloatVariable Variable;

    public float Value
    {
        get { return UseConstant ? ConstantValue : Variable.Value; }
        set { }
    }
    
}
