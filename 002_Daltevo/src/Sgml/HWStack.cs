/*
 * Array-backed stack that grows by a fixed step and leaves objects in their slots after Pop, so
 * Push hands back whatever object already sits in the next slot.
 */
using System;

namespace Sgml
{
    internal class HWStack
    {
        private int count;
        private int growth;
        private object[] items;
        private int size;

        public HWStack(int growth)
        {
            this.growth = growth;
        }

        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                count = value;
            }
        }

        public int Size
        {
            get
            {
                return size;
            }
        }

        public object this[int i]
        {
            get
            {
                if (i < 0 || i >= size) return null;
                return items[i];
            }
            set
            {
                items[i] = value;
            }
        }

        public object Pop()
        {
            count--;
            if (count > 0)
            {
                // Returns the element that is on top after the decrement, not the one removed, or
                // null when the stack is now empty.
                return items[count - 1];
            }
            return null;
        }

        public object Push()
        {
            if (count == size)
            {
                int newSize = size + growth;
                object[] newItems = new object[newSize];
                if (items != null)
                {
                    Array.Copy(items, newItems, size);
                }
                size = newSize;
                items = newItems;
            }
            // Example with growth 10: the first Push grows size from 0 to 10 and returns items[0],
            // which stays null until the caller stores an object there.
            return items[count++];
        }

        public void RemoveAt(int i)
        {
            items[i] = null;
            // Shifts the slots above i down by one, and the old last slot keeps its reference.
            Array.Copy(items, i + 1, items, i, count - i - 1);
            count--;
        }
    }
}
