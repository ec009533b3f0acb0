// Stand-in for the Boo runtime's Boo.Lang.Runtime.RuntimeServices (used by code compiled from UnityScript/Boo):
// string addition and the coercion of a value to a type through its conversion operators.
using System;
using System.Reflection;

namespace Boo.Lang.Runtime
{
  public static class RuntimeServices
  {
    public static string op_Addition(string lhs, string rhs)
    {
      return lhs + rhs;
    }

    // Returns the value itself when no conversion applies; the caller's cast then fails as it would in Boo.
    public static object Coerce(object value, Type toType)
    {
      if (value == null || toType.IsInstanceOfType(value)) return value;
      foreach (Type owner in new Type[] { value.GetType(), toType })
      {
        foreach (MethodInfo m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
        {
          if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == toType
              && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
            return m.Invoke(null, new object[] { value });
        }
      }
      return value;
    }
  }
}
