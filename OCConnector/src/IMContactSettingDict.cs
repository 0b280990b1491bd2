/*
 * Stores contact settings in a Dictionary behind the COM settings dictionary interface, in the
 * same way as IMContactInformationDict for information types. Keys and Values build new arrays on
 * each access, and the indexer throws for a missing key. Positional access logs an error and
 * throws. Unlike the information dictionary, none of these members are virtual.
 */
using Microsoft.Office.Uc;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace OCConnector
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("80D914C4-8859-4c06-884C-66CCA6272791")]
    [ComVisible(true)]
    public class IMContactSettingDict : ContactSettingDictionary, IContactSettingDictionary
    {
        public IMContactSettingDict()
        {
            _settingsDict = new Dictionary<ContactSetting, object>();
        }

        public int Count
        {
            get { return _settingsDict.Count; }
        }

        /// <summary>
        /// A setting that is already present makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public void Add(ContactSetting key, object value)
        {
            _settingsDict.Add(key, value);
        }

        public ContactSetting[] Keys
        {
            get { return _settingsDict.Keys.ToArray(); }
        }

        public object[] Values
        {
            get { return _settingsDict.Values.ToArray(); }
        }
        /// <summary>
        /// Read-only indexer. An absent setting throws KeyNotFoundException, so callers unsure of a
        /// key should use TryGetValue.
        /// </summary>
        public object this[ContactSetting _key]
        {
            get { return _settingsDict[_key];}
        }

        public bool ContainsKey(ContactSetting _key)
        {
            return _settingsDict.ContainsKey(_key);
        }

        public ContactSetting GetKeyAt(int _index)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactSettingDict::GetKeyAt");
            throw new System.NotImplementedException();
        }

        public object GetValueAt(int _index)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactSettingDict::GetValueAt");
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Returns false with a null value for a missing setting instead of throwing.
        /// </summary>
        public bool TryGetValue(ContactSetting _key, out object _value)
        {
            if (_settingsDict.ContainsKey(_key))
            {
                _value = _settingsDict[_key];
                return true;
            }

            _value = null;
            return false;
        }

        #region Data members
        private Dictionary<ContactSetting, object> _settingsDict;
        #endregion



    }
}
