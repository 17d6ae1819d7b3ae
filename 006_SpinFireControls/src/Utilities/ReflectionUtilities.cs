using System;
using System.Reflection;

namespace SpinFire.Controls.Utilities
{
    /// <summary>
    /// Reads and writes members by name, for layout state that the docking library keeps private.
    /// Private members are looked up on the instance's type and then on its base types.
    /// </summary>
    public static class ReflectionUtilities
    {
        private const BindingFlags NonPublicInstance = BindingFlags.Instance | BindingFlags.NonPublic;

        private static T FindMember<T>(Type type, Func<Type, T> find) where T : MemberInfo
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                var member = find(current);
                if (member != null)
                    return member;
            }

            throw new MissingMemberException(type.FullName, typeof(T).Name);
        }

        public static T GetNonPublicFieldByName<T>(this object instance, string name)
        {
            return (T)FindMember(instance.GetType(), t => t.GetField(name, NonPublicInstance)).GetValue(instance);
        }

        public static void SetNonPublicFieldByName(this object instance, string name, object value)
        {
            FindMember(instance.GetType(), t => t.GetField(name, NonPublicInstance)).SetValue(instance, value);
        }

        public static T GetNonPublicPropertyByName<T>(this object instance, string name)
        {
            return (T)FindMember(instance.GetType(), t => t.GetProperty(name, NonPublicInstance)).GetValue(instance);
        }

        public static void SetNonPublicPropertyByName(this object instance, string name, object value)
        {
            FindMember(instance.GetType(), t => t.GetProperty(name, NonPublicInstance)).SetValue(instance, value);
        }

        public static void SetPublicPropertyByName(this object instance, string name, object value)
        {
            // A public property with a non-public setter is still written.
            FindMember(instance.GetType(), t => t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public)).SetValue(instance, value);
        }

        public static object InvokeNonPublicMethodByName(this object instance, string name, object[] parameters)
        {
            return FindMember(instance.GetType(), t => t.GetMethod(name, NonPublicInstance)).Invoke(instance, parameters);
        }
    }
}
