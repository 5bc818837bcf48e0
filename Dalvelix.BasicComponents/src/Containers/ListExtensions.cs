using System.Collections.Generic;

namespace Dalvelix.BasicComponents.Containers
{
    public static class ListExtensions
    {
        /// <summary>
        /// Searches a sorted list as List&lt;T&gt;.BinarySearch does: the index of value, else the
        /// bitwise complement of the index of the next larger element (or of Count).
        /// </summary>
        public static int BinarySearch<T>(this IList<T> list, T value)
        {
            Comparer<T> comparer = Comparer<T>.Default;
            int lower = 0, upper = list.Count - 1;
            while (lower <= upper)
            {
                int middle = lower + (upper - lower) / 2;
                int comparison = comparer.Compare(list[middle], value);
                if (comparison == 0)
                    return middle;
                if (comparison < 0)
                    lower = middle + 1;
                else
                    upper = middle - 1;
            }
            return ~lower;
        }
    }
}
