// Plain stand-in for the host game's extensible enums, which can't be had here: a named value that
// may be registered, so that it gets an index among the registered values of its kind.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class ExtEnum<T> where T : ExtEnum<T>
{
    public static readonly List<string> values = new List<string>();

    // Registered values are declared as static fields of the kinds; reading values first must
    // still see them.
    static ExtEnum()
    {
        RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
    }

    public readonly string value;
    public readonly int Index = -1;

    public ExtEnum(string value, bool register = false)
    {
        this.value = value;
        if (register)
        {
            Index = values.Count;
            values.Add(value);
        }
    }

    public static explicit operator int(ExtEnum<T> e) => e.Index;

    public override string ToString() => value;
}
