using UnityEngine;
using System;

/// <summary>
/// Copies each public property into a new instance of the runtime type. Array properties get a
/// fresh array, but the elements and all other values are shared.
/// </summary>
public class CloneUtility
{
    public static object Clone<T>(T toClone)
    {
        // Activator.CreateInstance needs a public parameterless constructor on the runtime type.
        T newOne = (T)Activator.CreateInstance(toClone.GetType());

        var properties = toClone.GetType().GetProperties();

        for (int i = 0; i < properties.Length; i++)
        {
            object prop = properties[i].GetValue(toClone, null);

            if (properties[i].PropertyType.IsArray == true)
            {
                Array vals = Array.CreateInstance(properties[i].PropertyType.GetElementType(), ((Array)prop).Length);
                Array.Copy((Array)prop, vals, ((Array)prop).Length);
                properties[i].SetValue(newOne, vals, null);
            }
            else
            {
                properties[i].SetValue(newOne, prop, null);
            }
        }

        return newOne;
    }
}
