/*
 * Answers reflection questions about types (whether a type is a one-argument collection, whether
 * it is Nullable<T>, and what its default value is), caching each answer per Type in a
 * ConcurrentDictionary so repeated lookups skip reflection. The collection and Nullable caches
 * cannot hold a null result, so a private marker object records a negative answer and the trailing
 * "as Type" cast turns that marker back into null for callers. Default values come from invoking a
 * private generic method through reflection.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace CalnoRix.Common
{
    /// <summary>
    /// .NET Reflection 相关的帮助函数
    /// </summary>
    internal class ReflectionUtils
    {
        #region 集合类型相关
        
        /// <summary>
        /// Marker cached for types found not to be collections; it never reaches callers because it
        /// is not a Type.
        /// </summary>
        private static object notCollection = new object();
        
        /// <summary>
        /// 缓存集合类型的元素类型，值可能是：元素类型（如果属性类型为集合），或 notCollection 标记对象（如果不是集合）
        /// </summary>
        private static ConcurrentDictionary<Type, object> elementTypes = new ConcurrentDictionary<Type, object>();

        /// <summary>
        /// 判断指定类型是否集合类型
        /// </summary>
        /// <param name="type">要判断的类型</param>
        /// <returns>如果是集合类型（即它可以被遍历）则返回 true，否则返回 false</returns>
        public static bool IsCollection(Type type)
        {
            // True for arrays and for generic types with one type argument that implement
            // ICollection of that argument.
            return GetElementType(type) != null;
        }

        /// <summary>
        /// 获取指定集合类型的元素类型
        /// </summary>
        /// <param name="collectionType">集合类型</param>
        /// <returns>如果指定类型是集合类型则返回具体的集合元素类型，否则返回 null</returns>
        public static Type GetElementType(Type collectionType)
        {
            // GetOrAdd may run the factory more than once for one type under concurrency, which is
            // harmless because the result depends only on the type.
            return elementTypes.GetOrAdd(collectionType, t =>
            {
                if (collectionType.IsArray)
                {
                    return collectionType.GetElementType();
                }
                else if (collectionType.IsGenericType)
                {
                    Type[] genericArguments = collectionType.GetGenericArguments();
                    // Only one-argument generics qualify: Dictionary<string,int> has two arguments
                    // and is reported as not a collection even though it is enumerable.
                    if (genericArguments.Length == 1)
                    {
                        // Example: for List<int> this builds ICollection<int>, which List<int>
                        // implements, so int is returned.
                        Type genericCollectionType = typeof(ICollection<>).MakeGenericType(new Type[] { genericArguments[0] });
                        if (genericCollectionType.IsAssignableFrom(collectionType))
                        {
                            return genericArguments[0];
                        }
                    }
                }
                // Non-array, non-generic types such as string or ArrayList end here, so
                // GetElementType returns null for them.
                return notCollection;    // 类型非集合
            }) as Type;
        }
        #endregion

        #region Nullable 可空类型相关
        private static object notNullable = new object();

        /// <summary>
        /// 缓存 Nullable 类型的基类型，值可能是：基类型（如果类型为 Nullable），或 notNullable 标记对象（如果不是 Nullable）
        /// </summary>
        private static ConcurrentDictionary<Type, object> nullableElements = new ConcurrentDictionary<Type, object>();


        /// <summary>
        /// 获取指定 Nullable 类型的基类型
        /// </summary>
        /// <param name="nullableType">可空类型</param>
        /// <returns>传入非 Nullable 类型时返回 null。如果传入的是 Nullable 类型则返回 Nullable 的基类型</returns>
        public static Type GetNullableElementType(Type nullableType)
        {
            return nullableElements.GetOrAdd(nullableType, t =>
            {
                if(!nullableType.IsGenericType)
                {
                    return notNullable;
                }

              // List<int> passes the generic check but fails here; int? passes and yields int.
              if(nullableType.GetGenericTypeDefinition()!=typeof(Nullable<>))
                {
                    return notNullable;
                }
              return nullableType.GetGenericArguments()[0];

            }) as Type;
        }

        /// <summary>
        /// 判断是否是 Nullable 类型
        /// </summary>
        public static bool IsNullableType(Type type)
        {
            return GetNullableElementType(type) != null;
        }

        #endregion

        /// <summary> 类型对应的默认值 </summary>
        private static ConcurrentDictionary<Type, object> defaultValues = new ConcurrentDictionary<Type, object>();

        public static object GetDefaultValue(Type type)
        {
            return defaultValues.GetOrAdd(type, t =>
            {
                // The method is found by name, so renaming GetDefaultGeneric makes GetMethod
                // return null and this call throw. Example: int gives a boxed 0 and any reference
                // type gives null.
                return typeof(ReflectionUtils)
                    .GetMethod("GetDefaultGeneric", BindingFlags.NonPublic | BindingFlags.Static)
                    .MakeGenericMethod(t).Invoke(null, null);
            });
        }

        [Obfuscation(Exclude = true)]
        private static T GetDefaultGeneric<T>()
        {
            return default(T);
        }
    }
}
