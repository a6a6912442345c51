/*
 * Copies a bean field by field through reflection: a new instance from the parameterless
 * constructor gets every instance field GetFields lists, so objects it references are shared, not
 * copied.
 */
using System;
using System.Reflection;

public class Tools
{
    /// <summary>
    /// 逐字段复制一个Bean
    /// </summary>
    public static object CloneObject(object obj)
    {
        if (obj == null)
        {
            return null;
        }
        object clone = Activator.CreateInstance(obj.GetType());
        foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            field.SetValue(clone, field.GetValue(obj));
        }
        return clone;
    }
}
