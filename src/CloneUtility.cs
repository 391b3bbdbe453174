using UnityEngine;
using System;

/// <summary>
/// Copies each public settable property and field into a new instance of the runtime type. Arrays
/// get a fresh array (a null one stays null), but the elements and all other values are shared.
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
            if (!properties[i].CanWrite)
                continue;

            object prop = properties[i].GetValue(toClone, null);

            if (properties[i].PropertyType.IsArray == true && prop != null)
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

        var fields = toClone.GetType().GetFields();

        for (int i = 0; i < fields.Length; i++)
        {
            object field = fields[i].GetValue(toClone);
            fields[i].SetValue(newOne, field is Array ? ((Array)field).Clone() : field);
        }

        return newOne;
    }
}
