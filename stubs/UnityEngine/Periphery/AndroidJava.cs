// Unity engine stand-in (plain, not the real engine): the Java bridge. Calls go by reflection to
// the Java-side stand-in registered with Host.RegisterJava; with none registered they throw, as
// Unity does off the phone.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // The Java-side object.
        internal object target;

        internal AndroidJavaObject(object target)
        {
            this.target = target;
        }

        internal static object Lookup(string className)
        {
            object cls;
            if (!Host.javaClasses.TryGetValue(className, out cls))
            {
                throw new Exception("java.lang.ClassNotFoundException: " + className + " (not running on Android)");
            }
            return cls;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Convert<T>(Invoke(methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            // Reads a public instance field of the registered object; Unity reads a static field
            // of the Java class through JNI.
            FieldInfo f = target.GetType().GetField(fieldName, BindingFlags.Public | BindingFlags.Instance);
            if (f == null)
            {
                throw new Exception("java.lang.NoSuchFieldError: " + fieldName);
            }
            return Convert<T>(f.GetValue(target));
        }

        object Invoke(string methodName, object[] args)
        {
            object[] a = Unwrap(args);
            // Takes the first public instance method whose name, argument count and argument types
            // fit, in reflection order; Unity instead builds a JNI signature from the arguments
            // and calls that exact method.
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == methodName && Fits(x.GetParameters(), a));
            if (m == null)
            {
                throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            }
            try
            {
                return m.Invoke(target, a);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        static bool Fits(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length)
            {
                return false;
            }
            for (int i = 0; i < ps.Length; i++)
            {
                Type t = ps[i].ParameterType;
                if (args[i] == null ? t.IsValueType : !t.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }

        static object[] Unwrap(object[] args)
        {
            return (args ?? new object[0]).Select(x => x is AndroidJavaObject ? ((AndroidJavaObject)x).target : x).ToArray();
        }

        static T Convert<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return value == null || value is AndroidJavaObject ? (T)value : (T)(object)new AndroidJavaObject(value);
            }
            return value == null || value is T ? (T)value : (T)System.Convert.ChangeType(value, typeof(T));
        }

        /// <summary>
        /// Does nothing here; Unity's Dispose releases the Java reference that the object holds.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Lookup(className))
        {
        }
    }
}
