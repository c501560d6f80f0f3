/*
 * Creates T lazily, on the first read of Instance. _impl is an instance field, so each Singleton
 * object holds its own T.
 */
using System;

namespace CommonTools
{
    public class Singleton<T> where T : new()
    {
        private T _impl;

        public T Instance
        {
            get
            {
                if (_impl == null)
                    Reload();

                return _impl;
            }
        }

        private void Reload()
        {
            _impl = System.Activator.CreateInstance<T>();
        }
    }
}
