/*
 * Declares a COM-visible IMSelf class that keeps the IMContact it is built with and exposes two
 * events to COM clients through the _ISelfEvents source interface. Alongside it sit the enums and
 * delegate types of the connector's callback surface, most of them keyed by string contact or
 * group ids.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Uc;

namespace OCConnector
{
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.ComSourceInterfaces(typeof(Microsoft.Office.Uc._ISelfEvents))]
  [System.Runtime.InteropServices.Guid("5341F371-FFCD-4974-99A8-BEAD13C4D6E7")]
  [System.Runtime.InteropServices.ComVisible(true)]
  public class IMSelf : IMSelfImpl
  {
    public IMSelf(IMContact contact)
    {
      _contact = contact;
    }

    public delegate void OnPhonesChangedDel(Self _eventSource, PhonesChangedEventData _eventData);
    public event OnPhonesChangedDel OnPhonesChanged;
    public delegate void OnResiliencyModeChangedDel(Self _eventSource, ResiliencyModeChangedEventData _eventData);
    public event OnResiliencyModeChangedDel OnResiliencyModeChanged;

    private void dummyStubNeverCall()
    {
      OnPhonesChanged(null, null);
      OnResiliencyModeChanged(null, null);
    }
  }
  public delegate void AddCntToGroupDel(String contactId, String groupId);
  public delegate void AddContactDel(ContactEntry entry);
  public delegate void AddGroupDel(GroupEntry entry);

  /// <summary>
  /// Members carry no explicit values, so they number from 0 (Client_LoggedOut) to 12
  /// (Client_Subscribing); inserting or reordering members shifts every later numeric value.
  /// </summary>
  public enum Client_Presence
  {
    Client_LoggedOut,
    Client_Avaliable,
    Client_NotAvaliable,
    Client_Busy,
    Client_AtLunch,
    Client_InAMeeting,
    Client_BeRightBack,
    Client_AppearOffline,
    Client_WrapUp,
    Client_Active,
    Client_OnThePhone,
    Client_NotAllowed,
    Client_Subscribing,
  };

  public delegate void DeleteContactDel(String contactId);
  public delegate void DeleteGroupDel(String groupId);
  /// <summary>
  /// Returns a Client_Presence value for the given contact id.
  /// </summary>
  public delegate Client_Presence GetStatusDel(String contactId);
  public delegate String GetStatusNoteDel(String contactId);
  public delegate void RemoveCntFromGroupDel(String contactId, String groupId);  
  public delegate List<ContactEntry> RequestAddrBookDel();
  public delegate void RequestAudioDel(String recipient);
  public delegate void RequestChatDel(String recipient);
  public delegate ContactEntry RequestCurrentContactDel();
  public delegate List<GroupEntry> RequestGroupsDel();
  
  public delegate void RequestOfficeReadyDel();
   /// <summary>
   /// Error is 0, Warning 1 and Info 2; RequestTraceDel takes this level together with the message
   /// text.
   /// </summary>
   public enum eLogLevel
  {
    Error,
    Warning,
    Info
  };
  public delegate void RequestTraceDel(eLogLevel logLvl, String msg);
  public delegate void RequestVideoDel(String recipient);
  public delegate void SetStatusDel(String contactId);
  public delegate void SetStatusNoteDel(String contactId);
  public delegate void UpdateContactDel(ContactEntry entry);
  public delegate void UpdateGroupDel(GroupEntry entry);
  
}
