/*
 * Holds an immutable pair of a locale id and a string, both set once by the constructor.
 * IMContactImpl returns an empty array of this type for the profile photo information type.
 */
using Microsoft.Office.Uc;
using System.Runtime.InteropServices;

namespace OCConnector
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("210CAAE3-17AD-452b-A680-3F3CECB510E4")]
    [ComVisible(true)]
    public class IMLocaleString : LocaleString, ILocaleString
    {
        public IMLocaleString(int localeId, string value)
        {   
            _localeId = localeId;
            _value = value;
        }

        public int LocaleId
        {
            get { return _localeId;  }
        }

        public string Value
        {
            get { return _value; }
        }
        private int _localeId;
        private string _value;
    }
}
