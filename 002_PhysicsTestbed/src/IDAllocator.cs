using System.Collections.Generic;

namespace PhysicsTestbed
{
    /// <summary>
    /// Hands out ids in order and looks up both ways: the item of an id and the id of an item.
    /// </summary>
    public class IDAllocator<T>
    {
        List<T> items = new List<T>();
        Dictionary<T, int> ids = new Dictionary<T, int>();

        public int Allocate(T item)
        {
            ids[item] = items.Count;
            items.Add(item);
            return items.Count - 1;
        }

        public T this[int id]
        {
            get { return items[id]; }
        }

        public int this[T item]
        {
            get { return ids[item]; }
        }
    }
}
