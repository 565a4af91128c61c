/*
 * Declares interfaces to create, allocate and free elements, and two creators: one calls a
 * parameterless constructor, the other makes empty lists with reserved capacity.
 */
using System.Collections.Generic;

namespace ProfilerDataExporter
{
    public interface IFactory<T>
    {
        T Create();
    }

    public interface IAllocator<T>
    {
        T Allocate();

        void Free(T element);

        void Free(IList<T> elements);
    }

    /// <summary>
    /// Creates empty lists with room for capacity elements.
    /// </summary>
    public class ListFactory<T> : IFactory<List<T>>
    {
        private readonly int capacity;

        public ListFactory(int capacity)
        {
            this.capacity = capacity;
        }

        public List<T> Create()
        {
            // The list starts empty (Count 0); capacity only presizes it, and a negative one makes
            // the List constructor throw.
            return new List<T>(capacity);
        }
    }

    public class BaseFactory<T> : IFactory<T> where T : new()
    {
        public T Create()
        {
            return new T();
        }
    }
}
