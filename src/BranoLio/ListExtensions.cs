/*
 * PopAt removes the element at an index and returns it; an index out of range throws before
 * anything is removed.
 */
using System.Collections.Generic;


namespace BranoLio
{
    public static class ListExtensions
    {
        public static T PopAt<T>(this List<T> list, int index)
        {
            T r = list[index];
            list.RemoveAt(index);
            return r;
        }
    }   
}
