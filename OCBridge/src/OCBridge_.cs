/*
 * Ten small classes each wrap a raw OCProxy pointer received in their constructor and keep it for
 * later calls. Five of them expose one method that passes the stored pointer, plus any contact id,
 * to a Module1 helper and returns its managed result directly. The others only store the pointer
 * and expose no members.
 */
using System;
using OCConnector;
using System.Security.Principal;
class RequestOfficeReadyDelegate
{
    unsafe OCProxy* m_proxy;
    /// <summary>
    /// The pointer is stored as given, with no null check and no release here, so it must stay
    /// valid for as long as this object's methods are called.
    /// </summary>
    public unsafe RequestOfficeReadyDelegate(OCProxy* proxy)
    {
        m_proxy = proxy;
    }
}
class RequestAddrBookDelegate
{
    unsafe OCProxy* m_proxy;
    public unsafe RequestAddrBookDelegate(OCProxy* proxy)
    {
        m_proxy = proxy;
    }
    /// <summary>
    /// Each call hands the stored pointer to Module1 again, so the result reflects the proxy's
    /// state at call time.
    /// </summary>
    unsafe public System.Collections.Generic.List<OCConnector.ContactEntry> addrBookDlg()
    {
        return Module1.ToManagedAddressBook(m_proxy);
    }
}
class RequestGroupsDelegate
{
    unsafe OCProxy* m_proxy;
    public unsafe RequestGroupsDelegate(OCProxy* proxy)
    {
        m_proxy = proxy;
    }
    unsafe public System.Collections.Generic.List<OCConnector.GroupEntry> groupsDlg()
    {
        return Module1.ToManagedGroups(m_proxy);
    }
}
class RequestCurrentContactDelegate
{
    unsafe OCProxy* m_proxy;
    public unsafe RequestCurrentContactDelegate(OCProxy* proxy)
    {
        m_proxy = proxy;
    }
    unsafe public OCConnector.ContactEntry currentContactDlg()
    {
        return Module1.ToManagedContact(m_proxy);
    }
}
class RequestGetPresenceDelegate
{
    unsafe OCProxy* m_proxy;
    public unsafe RequestGetPresenceDelegate(OCProxy* proxy)
    {
        m_proxy = proxy;
    }
    /// <summary>
    /// The value Module1 returns is cast straight to Client_Presence, with no range check, so any
    /// value the enum does not name passes through unchanged.
    /// </summary>
    unsafe public OCConnector.Client_Presence getPresenceDlg(System.String contactId)
    {
        return (OCConnector.Client_Presence)Module1.GetContactPresence(m_proxy, contactId);
    }
}
class RequestGetPresenceNoteDelegate
{
    unsafe OCProxy* m_proxy;
    public unsafe RequestGetPresenceNoteDelegate(OCProxy* proxy)
    {
        m_proxy = proxy;
    }
    unsafe public System.String getPresenceNoteDlg(System.String contactId)
    {
        return Module1.GetContactPresenceNote(m_proxy, contactId);
    }
}
/// <summary>
/// Chat, audio, video and trace wrappers only hold the pointer.
/// </summary>
class RequestChatDelegate
{
    unsafe OCProxy* m_proxy;
    public unsafe RequestChatDelegate(OCProxy* proxy)
    {
        m_proxy = proxy;
    }
}
class RequestAudioDelegate
{
    unsafe OCProxy* m_proxy;
    public unsafe RequestAudioDelegate(OCProxy* proxy)
    {
        m_proxy = proxy;
    }
}
class RequestVideoDelegate
{
    unsafe OCProxy* m_proxy;
    public unsafe RequestVideoDelegate(OCProxy* proxy)
    {
        m_proxy = proxy;
    }
}
class RequestTraceDelegate
{
    unsafe OCProxy* m_proxy;
    public unsafe RequestTraceDelegate(OCProxy* proxy)
    {
        m_proxy = proxy;
    }
}
