using System;
using System.Collections.Generic;

namespace Dalvelix.BasicComponents
{
    /// <summary>
    /// Pool of arrays: arrays given back by RegisterObject are handed out again by a later New
    /// that they fit, so scratch storage is not allocated anew for each call.
    /// </summary>
    public static class ArrayMemoryPool
    {
        private static readonly Dictionary<Type, List<Array>> sm_FreeArrays = new Dictionary<Type, List<Array>>();

        /// <summary>
        /// Returns an array of at least length entries: the shortest registered one that fits,
        /// else a new one.
        /// </summary>
        public static T[] New<T>(int length)
        {
            lock (sm_FreeArrays)
            {
                List<Array> freeArrays;
                if (sm_FreeArrays.TryGetValue(typeof(T), out freeArrays))
                {
                    int best = -1;
                    for (int index = 0; index < freeArrays.Count; ++index)
                    {
                        if (freeArrays[index].Length >= length && (best < 0 || freeArrays[index].Length < freeArrays[best].Length))
                            best = index;
                    }
                    if (best >= 0)
                    {
                        var array = (T[])freeArrays[best];
                        freeArrays.RemoveAt(best);
                        return array;
                    }
                }
            }
            return new T[length];
        }

        /// <summary>
        /// Keeps the array when it holds at least length entries; otherwise gives it back and takes
        /// one of length + additionalLength entries. The old contents are not copied.
        /// </summary>
        public static void Realloc<T>(ref T[] array, int length, int additionalLength)
        {
            if (array != null && array.Length >= length)
                return;
            RegisterObject(array);
            array = New<T>(length + additionalLength);
        }

        /// <summary>
        /// Gives an array back to the pool; null is ignored.
        /// </summary>
        public static void RegisterObject<T>(T[] array)
        {
            if (array == null)
                return;
            lock (sm_FreeArrays)
            {
                List<Array> freeArrays;
                if (!sm_FreeArrays.TryGetValue(typeof(T), out freeArrays))
                    sm_FreeArrays.Add(typeof(T), freeArrays = new List<Array>());
                freeArrays.Add(array);
            }
        }
    }
}
