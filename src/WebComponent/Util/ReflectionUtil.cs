using System;
using System.Linq;
using System.Reflection;

namespace SoldeVex.ZentaRa.Product.HR.WebComponent.Util
{
    /// <summary>
    /// Calls a method that is named by configuration: assembly, class and method.
    /// </summary>
    public class ReflectionUtil
    {
        public static ReflectionUtil Instance { get; } = new ReflectionUtil();

        /// <summary>
        /// Loads the assembly dllName, finds className in it and its method methodName with
        /// paramCount parameters, and calls it with args (on a new instance when the method is not
        /// static). Values the method gives back through ref parameters are left in args.
        /// </summary>
        public object InvokeMethod(string dllName, string className, string methodName, int paramCount, ref object[] args)
        {
            Type type = Assembly.Load(dllName).GetType(className, true);
            MethodInfo method = type.GetMethods().First(m => m.Name == methodName && m.GetParameters().Length == paramCount);
            object target = method.IsStatic ? null : Activator.CreateInstance(type);
            return method.Invoke(target, args);
        }
    }
}
