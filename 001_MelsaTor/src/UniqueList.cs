using System.Collections.Generic;

namespace MelsaTor
{
    /// <summary>
    /// A List that keeps one copy of each item (by Equals) when filled through AddRangeUnique.
    /// </summary>
    public class UniqueList<T> : List<T>
    {
        /// <summary>
        /// Adds each item that is not already held, in order.
        /// </summary>
        public void AddRangeUnique(IEnumerable<T> items)
        {
            foreach (T item in items)
                if (!Contains(item))
                    Add(item);
        }
    }
}
