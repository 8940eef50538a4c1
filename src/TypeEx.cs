using System;
using System.Linq;
using System.Reflection;

namespace Alririo
{
    public static class TypeEx
    {
        public static string GetSmartName<T>() => typeof(T).GetSmartName();

        /// <summary>
        /// "List`1" with Int32 gives "List[Int32]", and an open Dictionary gives "Dictionary[,]".
        /// Namespaces are never included.
        /// </summary>
        public static string GetSmartName(this Type type)
        {
            if (type.IsGenericType)
            {
                // The name of a generic type ends in a backtick and its arity, which is cut off; a
                // type nested in a generic type has no backtick of its own.
                var tick = type.Name.IndexOf('`');
                var typeName = tick < 0 ? type.Name : type.Name.Remove(tick);
                if (type.GenericTypeArguments.Any())
                {
                    var args = type.GenericTypeArguments.Select(arg => arg.GetSmartName());
                    return typeName + "[" + string.Join(", ", args) + "]";
                }

                var info = type.GetTypeInfo();
                if (info.GenericTypeParameters.Any())
                {
                    return GetEmptyGenericTypeName(typeName, info.GenericTypeParameters.Length);
                }

                throw new InvalidOperationException();
            }
            return type.Name;
        }

        private static string GetEmptyGenericTypeName(string typeName, int paramCount) => typeName + "[" + new string(',', paramCount - 1) + "]";
    }
}
