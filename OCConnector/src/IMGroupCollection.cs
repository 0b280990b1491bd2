/*
 * Holds the custom groups shown to the client in a list and lets it count, index, enumerate and
 * search them. GetGroupsByType, TryGetGroup and GetGroupById cast each stored item to
 * IMCustomGroup, so they rely on the list holding only that type, which is the only type the
 * public Add accepts. Every lookup is a linear scan that returns the first match.
 */
using Microsoft.Office.Uc;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

namespace OCConnector
{
    [Guid("4D597214-D5BE-4de0-906F-CDAF1906BE7C")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class IMGroupCollection : GroupCollection, IGroupCollection, IEnumerable
    {
        protected List<Group> _groups;

        public virtual int Count { get { return _groups.Count; } }
        public virtual Group this[int _index] { get { return _groups[_index]; } }

        public IMGroupCollection()
        {
            _groups = new List<Group>();
        }
        public void Add(IMCustomGroup gr)
        {
            _groups.Add(gr);
        }

        public void Remove(IMCustomGroup gr)
        {
            _groups.Remove(gr);
        }

        /// <summary>
        /// Enumerates a snapshot array, so adding or removing groups while a caller walks the
        /// enumerator does not change what it sees.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            return new GroupEnum(_groups.ToArray());
        }

        /// <summary>
        /// Returns a new collection that shares the same group objects whose Type matches; when
        /// none match, it is empty rather than null.
        /// </summary>
        public virtual GroupCollection GetGroupsByType(GroupType _groupType)
        {
            IMGroupCollection _subGroups = new IMGroupCollection();
            foreach (IGroup g in _groups)
            {
                // The as cast gives null for any other Group type, and reading Type on the next
                // line would then throw NullReferenceException.
                IMCustomGroup cusGr = g as IMCustomGroup;
                if (cusGr.Type == _groupType)
                {
                    _subGroups.Add(cusGr);
                }
            }
            return _subGroups;
        }

        /// <summary>
        /// Matches by Id rather than by reference, so a different object with the same Id counts as
        /// found; returns -1 when no Id matches.
        /// </summary>
        public virtual int IndexOf(Group group)
        {
            for (int i = 0; i < _groups.Count; i++)
            {
                if (_groups[i].Id == group.Id)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// The name comparison is exact and case-sensitive, unlike the contact lookups in the group
        /// class; value is null whenever false is returned.
        /// </summary>
        public virtual bool TryGetGroup(string groupName, out Group value)
        {
            foreach (IGroup g in _groups)
            {
                IMCustomGroup cgr = g as IMCustomGroup;
                if (cgr.Name == groupName)
                {
                    value = cgr;
                    return true;
                }
            }
            value = null;
            return false;
        }

        public bool GetGroupById(string groupId, out IMCustomGroup value)
        {
            foreach (IGroup g in _groups)
            {
                IMCustomGroup cgr = g as IMCustomGroup;
                if (cgr.Id == groupId)
                {
                    value = cgr;
                    return true;
                }
            }
            value = null;
            return false;
        }
    }
}
