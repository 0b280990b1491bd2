/*
 * Holds one contact endpoint for COM clients. The constructor stores the display name, endpoint
 * type and URI once, and the three read-only properties return them unchanged. CanStart accepts
 * every modality.
 */
using Microsoft.Office.Uc;
using System.Runtime.InteropServices;

namespace OCConnector
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("2A327B7A-9E83-488a-A02E-856E307F80BB")]
    [ComVisible(true)]
    public class IMContactEndPoint : ContactEndpoint, IContactEndpoint
    {
        public IMContactEndPoint(string uri, string displayName, ContactEndpointType endPointType)
        {
            _displayName = displayName;
            _endPointType = endPointType;
            _uri = uri;
        }

        #region Attributes

        public virtual string DisplayName
        {
            get { return _displayName; }
        }
        public virtual ContactEndpointType Type
        {
            get { return _endPointType; }
        }
        public virtual string Uri
        {
            get { return _uri; }
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// Returns true for any modality value. IMContactImpl.CanStart is stricter and accepts only
        /// instant message or audio.
        /// </summary>
        public virtual bool CanStart(ModalityTypes _modalityTypes)
        {
            return true;
        }
        #endregion

        #region Data members

        private string _displayName;
        private ContactEndpointType _endPointType;
        private string _uri;
        
        #endregion
    }
}
