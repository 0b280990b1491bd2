/*
 * Records a subscription request for COM clients: the list of contacts, and the refresh rate and
 * information types from the latest Subscribe call. Subscribe only stores these values. Contacts
 * are added as objects or built from a URI. Unsubscribe empties the contact list but keeps the
 * last rate and types.
 */
using Microsoft.Office.Uc;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace OCConnector
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("0BF03804-B8B3-4ea2-8FC7-18557FD7D5EF")]
    [ComVisible(true)]
    public class IMContactSubscription : ContactSubscription, IContactSubscription
    {
        public IMContactSubscription()
        {
            _contacts = new List<Contact>();
            _contactsInfo = new List<ContactInformationType>();
        }

        #region Attributes

        virtual public Contact[] Contacts
        {
            get { return _contacts.ToArray(); }
        }
        public virtual ContactInformationType[] LastSubscribedContactInformation
        {
            get { return _contactsInfo.ToArray(); }
        }
        public virtual ContactSubscriptionRefreshRate LastSubscribedRefreshRate
        {
            get { return _lastRate; }
        }

        #endregion

        #region Methods
        public virtual void AddContact(Contact _contact)
        {
            _contacts.Add(_contact);
        }

        public virtual void AddContactByUri(string contactUri)
        {
            var entry = new ContactEntry();

            var id = contactUri.ToLower().Replace("sip:", string.Empty);

            entry.id = id;
            entry.email = id;
            entry.displayName = id;

            var imCnt = new IMContact(entry, null, null, null, global::Microsoft.Office.Uc.UnifiedCommunicationType.UnifiedCommunicationType_OCS);
            AddContact(imCnt);
        }

        /// <summary>
        /// Appends in order without checking for duplicates. A null array throws
        /// ArgumentNullException.
        /// </summary>
        public virtual void AddContacts(Contact[] cnts)
        {
            _contacts.AddRange(cnts);
        }

        /// <summary>
        /// List.Remove deletes only the first equal entry, and does nothing if the contact is
        /// absent.
        /// </summary>
        public virtual void RemoveContact(Contact _contact)
        {
            _contacts.Remove(_contact);
        }

        /// <summary>
        /// Copies the given array into a new list, so later changes to the caller's array do not
        /// affect LastSubscribedContactInformation. A null array throws ArgumentNullException.
        /// </summary>
        public virtual void Subscribe(ContactSubscriptionRefreshRate _subscriptionFreshness, ContactInformationType[] _contactInformationTypes)
        {
            _lastRate = _subscriptionFreshness;
            _contactsInfo = new List<ContactInformationType>(_contactInformationTypes);
        }

        public virtual void Unsubscribe()
        {
            _contacts.Clear();
        }
        #endregion

        #region Data members
        private List<Contact> _contacts;
        private List<ContactInformationType> _contactsInfo;
        private ContactSubscriptionRefreshRate _lastRate;
        #endregion
    }
}
