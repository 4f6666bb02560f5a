using System.Collections;
using System.Collections.Generic;

namespace Ellaza.Framework.Common
{
    /// <summary>
    /// Iterates a copy of a collection, so the collection itself can be changed inside the loop.
    /// </summary>
    public class IterIsolate : IEnumerable
    {
        private readonly List<object> m_Items = new List<object>();

        public IterIsolate(IEnumerable items)
        {
            foreach (object item in items)
            {
                m_Items.Add(item);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }
    }
}
