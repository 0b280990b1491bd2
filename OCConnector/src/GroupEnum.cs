/*
 * Walks an array of groups for callers that use the non-generic IEnumerator interface. The array
 * is passed in at construction and read by index. The position starts at -1; MoveNext advances it
 * and Current reads the element there.
 */
using System;
using System.Collections;
using Microsoft.Office.Uc;

namespace OCConnector
{
    public class GroupEnum : IEnumerator
    {
        public Group[] _groups;
        //Enumerators are positioned before the first element
        // until the first MoveNext() call.
        int position = -1;

        public GroupEnum(Group[] groups)
        {
            _groups = groups;
        }

        /// <summary>
        /// Advances even past the end, so once this has returned false, Current throws until Reset
        /// is called.
        /// </summary>
        public bool MoveNext()
        {
            position++;
            return (position < _groups.Length);
        }

        public void Reset()
        {
            position = -1;
        }

        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        public Group Current
        {
            get
            {
                try
                {
                    // A position of -1 or past the end raises IndexOutOfRangeException, which is
                    // turned into the exception the IEnumerator contract uses for a misplaced
                    // enumerator.
                    return _groups[position];
                }
                catch (IndexOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }
            }
        }
    }
}
