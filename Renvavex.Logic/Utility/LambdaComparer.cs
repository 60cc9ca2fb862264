/*
 * Equality comparer built from two delegates for Distinct, HashSet or dictionary keys. The hash
 * delegate must give equal codes to any pair that equals reports equal, or lookups miss.
 */
using System;
using System.Collections.Generic;

namespace Renvavex.Utility
{
    /// <summary>
    /// 以委托比较相等的比较器
    /// </summary>
    public class LambdaComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> equals;
        private readonly Func<T, int> hash;

        public LambdaComparer(Func<T, T, bool> equals, Func<T, int> hash)
        {
            this.equals = equals;
            this.hash = hash;
        }

        public bool Equals(T x, T y)
        {
            return equals(x, y);
        }

        public int GetHashCode(T obj)
        {
            return hash(obj);
        }
    }
}
