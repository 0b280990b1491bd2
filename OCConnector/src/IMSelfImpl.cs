/*
 * Supplies the Self interface for the current user from protected fields that its virtual getters
 * return directly. Events are declared for COM sinks through _ISelfEvents_Event. No code in the
 * class assigns the fields, so they stay at their defaults unless a subclass sets them. Every
 * phone, publishing and setting method sends an error-level trace with its own name and throws
 * NotImplementedException.
 */
namespace OCConnector
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Office.Uc;

    [ClassInterface(ClassInterfaceType.None),
    Guid("C4DA35F6-5887-4a92-92D1-0C083EFB9E9E"),
    ComVisible(true)]
    public class IMSelfImpl : Self, ISelf, _ISelfEvents_Event
    {
        // member fields
        protected IMContact _contact;
        /// <summary>
        /// Protected so derived classes can fill them; until then the bool fields read false and
        /// the others null.
        /// </summary>
        protected bool _isInResiliencyMode;
        protected AccessPermission[] _permissions;
        protected Phone[] _phones;
        protected bool _photoDisplayed;
        protected ContactEndpoint _testCallEndpoint;

        //events
        public virtual event _ISelfEvents_OnPhonesChangedEventHandler OnPhonesChanged;
        /// <summary>
        /// Within this class, only the stub method below invokes these events.
        /// </summary>
        public virtual event _ISelfEvents_OnResiliencyModeChangedEventHandler OnResiliencyModeChanged;

        // dummy method - never called, but it prevents compiler from optimizing away unused event fields
        private void dummyStubNeverCall()
        {
            OnPhonesChanged(null, null);
            OnResiliencyModeChanged(null, null);
        }

        // Properties
        public virtual Contact Contact { get { return _contact; } }
        /// <summary>
        /// Each getter returns its field directly, so Permissions and Phones hand out the stored
        /// arrays themselves and may be null.
        /// </summary>
        public virtual bool IsInResiliencyMode { get { return _isInResiliencyMode; } }
        public virtual AccessPermission[] Permissions { get { return _permissions; } }
        public virtual Phone[] Phones { get { return _phones; } }
        public virtual bool PhotoDisplayed { get { return _photoDisplayed; } }
        public virtual ContactEndpoint TestCallEndpoint { get { return _testCallEndpoint; } }

        // Methods
        public virtual bool CanSetPhone(ContactEndpointType _phoneType) { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::CanSetPhone"); throw new NotImplementedException(); }
        /// <summary>
        /// CanSetPhone and each method below log an error-level trace named after the method and
        /// throw, so none of them changes the fields.
        /// </summary>
        public virtual Phone CreatePhone(ContactEndpointType _phoneType, string _phoneUri, bool _toBePublished) { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::CreatePhone"); throw new NotImplementedException(); }
        public virtual Phone GetPhone(ContactEndpointType _phoneType) { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::GetPhone"); throw new NotImplementedException(); }
        public virtual CustomAvailabilityState[] GetPublishableCustomAvailabilityStates(int _localeId) { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::GetPublishableCustomAvailabilityStates"); throw new NotImplementedException(); }
        public virtual object GetSettingInternal(SettingItemTypeInternal _settingItem) { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::GetSettingInternal"); throw new NotImplementedException(); }
        public virtual AsynchronousOperation PublishContactInformation(PublishableContactInformationType[] _publishablePresenceItemTypes, object[] _publishablePresenceItemValues, object _selfCallback, object _state) { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::PublishContactInformation"); throw new NotImplementedException(); }
        public virtual AsynchronousOperation RemovePhone(ContactEndpointType _phoneType, object _selfCallback, object _state) { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::RemovePhone"); throw new NotImplementedException(); }
        public virtual AsynchronousOperation SetPhone(ContactEndpointType _phoneType, string _phoneUri, bool _toBePublished, object _selfCallback, object _state) { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::SetPhone"); throw new NotImplementedException(); }
        /// <summary>
        /// The _phones parameter shares the field's name, but the method never reads or stores it.
        /// </summary>
        public virtual AsynchronousOperation SetPhones(Phone[] _phones, object _selfCallback, object _state) { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::SetPhones"); throw new NotImplementedException(); }
    }
}
