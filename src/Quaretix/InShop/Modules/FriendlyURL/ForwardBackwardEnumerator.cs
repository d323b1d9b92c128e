/*
 * Walks an array in both directions by index. MoveNext and MovePrev move only when a neighbour
 * exists, so once the position is on an element it never leaves the array; ExistsNext and
 * ExistsPrev test the same bounds without moving.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public class ForwardBackwardEnumerator<T> : IForwardBackwardEnumerator<T>
    {
        private T[] _Data;
        private int _CurrentIndex;

        public ForwardBackwardEnumerator(T[] Data)
        {
            if (Data == null)
                throw new ArgumentNullException("Data");

            _Data = Data;
        }


        /// <summary>
        /// Puts the position before the first element; with a three-element array, MoveNext then
        /// returns true three times (indexes 0, 1, 2) and false on the fourth call.
        /// </summary>
        public void Reset()
        {
            _CurrentIndex = -1;
        }

        public bool MoveNext()
        {
            if (_CurrentIndex < _Data.Length - 1)
            {
                _CurrentIndex++;
                return true;
            }
            else
                return false;
        }

        public bool MovePrev()
        {
            if (_CurrentIndex > 0)
            {
                _CurrentIndex--;
                return true;
            }
            else
                return false;
        }

        public bool ExistsNext()
        {
            return (_CurrentIndex < _Data.Length - 1);
        }

        public bool ExistsPrev()
        {
            return (_CurrentIndex > 0);
        }

        /// <summary>
        /// Throws while the position is before the first element.
        /// </summary>
        public T Current
        {
            get { return _Data[_CurrentIndex]; }
        }

        object System.Collections.IEnumerator.Current
        {
            get { return Current; }
        }

        private bool _Disposed = false;
        public void Dispose()
        {
            if (!_Disposed)
            {
                _Data = null;
                _Disposed = true;
            }
        }

        /// <summary>
        /// Only stored here; no member of this class reads it.
        /// </summary>
        public bool PathEndsWithSlash { get; set; }
    }
}
