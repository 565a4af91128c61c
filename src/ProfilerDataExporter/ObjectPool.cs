/*
 * Hands out reusable objects. Allocate pops the most recently freed object, or creates a new one
 * through the factory when none is free, and Free pushes objects back for reuse. Every created
 * object is also recorded in allElements.
 */
using System.Collections.Generic;

namespace ProfilerDataExporter
{
    public class ObjectPool<T> : IAllocator<T>
    {
        private List<T> allElements;
        private Stack<T> freeElements;

        private IFactory<T> factory;

        public ObjectPool(IFactory<T> factory, int initialSize)
        {
            this.factory = factory;

            this.allElements = new List<T>(initialSize);
            this.freeElements = new Stack<T>(initialSize);
            // Pre-creates initialSize objects. With 0, nothing is created and the first Allocate
            // makes one.
            for (var i = 0; i < initialSize; i++)
            {
                var element = CreateElement();
                freeElements.Push(element);
            }
        }

        private T CreateElement()
        {
            var element = factory.Create();
            allElements.Add(element);

            return element;
        }

        public T Allocate()
        {
            if (freeElements.Count > 0)
            {
                return freeElements.Pop();
            }
            else
            {
                return CreateElement();
            }
        }

        public virtual void Free(T element)
        {
            freeElements.Push(element);
        }

        /// <summary>
        /// Frees the items in index order, so the last item ends up on top of the stack and is
        /// allocated next.
        /// </summary>
        public void Free(IList<T> elements)
        {
            for (var i = 0; i < elements.Count; i++)
            {
                var element = elements[i];
                
                Free(element);
            }
        }
    }
}
