/*
 * Wraps a Dictionary from information type to value behind the COM dictionary interface, and
 * IMContactImpl.BatchGetContactInformation fills it through Add. Keys and Values build new arrays
 * on each access. The indexer throws KeyNotFoundException for an absent key, while TryGetValue
 * returns false with a null value instead. Access by position is not supported.
 */
using Microsoft.Office.Uc;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace OCConnector
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("C1694196-83E4-46bc-912D-51DBCB3DCBC7")]
    [ComVisible(true)]
    public class IMContactInformationDict : ContactInformationDictionary, IContactInformationDictionary
    {
        public IMContactInformationDict()
        {
            _infoDict = new Dictionary<ContactInformationType, object>();
        }

        public virtual int Count
        {
            get { return _infoDict.Count; }
        }

        /// <summary>
        /// Throws ArgumentException if the key is already present, so each information type appears
        /// at most once.
        /// </summary>
        public void Add(ContactInformationType key, object value)
        {
            _infoDict.Add(key, value);
        }

        /// <summary>
        /// Keys and Values enumerate the same unchanged dictionary, so index i of each array
        /// belongs to the same entry.
        /// </summary>
        virtual public ContactInformationType[] Keys
        {
            get { return _infoDict.Keys.ToArray(); }
        }

        virtual public object[] Values
        {
            get { return _infoDict.Values.ToArray(); }
        }
        virtual public object this[ContactInformationType _key]
        {
            get { return _infoDict[_key]; }
        }

        public virtual bool ContainsKey(ContactInformationType _key)
        {
            return _infoDict.ContainsKey(_key);
        }

        /// <summary>
        /// This method and GetValueAt log an error and then throw on every call, whatever the
        /// index.
        /// </summary>
        public virtual ContactInformationType GetKeyAt(int _index)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactInformationDict::GetKeyAt");
            throw new System.NotImplementedException();
        }

        public virtual object GetValueAt(int _index)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactInformationDict::GetValueAt");
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Checks then reads, so a present key costs two lookups. A miss gives false and null
        /// rather than an exception.
        /// </summary>
        public virtual bool TryGetValue(ContactInformationType _key, out object _value)
        {
            if (_infoDict.ContainsKey(_key))
            {
                _value = _infoDict[_key];
                return true;
            }

            _value = null;
            return false;
        }

        #region Data members
        private Dictionary<ContactInformationType, object> _infoDict;
        #endregion



    }
}
