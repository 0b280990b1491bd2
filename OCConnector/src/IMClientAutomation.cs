/*
 * Turns automation requests to start a conversation into OCConnectorHandler chat, audio or video
 * calls for the first participant. It uses the shared contact manager to map participant strings
 * to contact ids. StartConversation always returns null, and every other automation member traces
 * an error and throws NotImplementedException.
 */
namespace OCConnector
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Office.Uc;

    [ClassInterface(ClassInterfaceType.None),
    Guid("8CCFE758-162B-4cd9-A440-4E436E46008D"),
    ComVisible(true)]
    public class IMClientAutomation : IAutomation
    {
        /// <summary>
        /// Supplied by GetInterface, which sets its manager only on an ociClient request, so an
        /// automation object made before that request holds null.
        /// </summary>
        private IMContactManager _cntMgr;

        public IMClientAutomation(IMContactManager cntMgr)
        {
            _cntMgr = cntMgr;
        }

        public ConversationWindow GetConversationWindow(Conversation _conversation) { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClientAutomation::GetConversationWindow"); throw new NotImplementedException(); }
        public ConversationWindow JoinConference(string _conferenceUrl) { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClientAutomation::JoinConference"); throw new NotImplementedException(); }
        public AsynchronousOperation JoinConferenceEx(string _conferenceUrl, int _parentHWND, object _callback, object _state) { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClientAutomation::JoinConferenceEx"); throw new NotImplementedException(); }
        public void LaunchAddContactWizard(string _contactEmail) { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClientAutomation::LaunchAddContactWizard"); throw new NotImplementedException(); }
        /// <summary>
        /// Strings without '@' come back unchanged. Otherwise GetContact looks the string up: a
        /// match yields the contact's Id, and no match returns the input, so the audio path still
        /// places a call for an unknown address.
        /// </summary>
        private string resolveParticipant(string participant)
        {
            if (participant.IndexOf("@") == -1)
            {
                return participant;
            }
            else
            {
                IMContact cnt = _cntMgr.GetContact(participant);
                if (cnt != null)
                {
                    return cnt.Id;
                }
            }
            return participant;
        }
        public ConversationWindow StartConversation(AutomationModalities _conversationModes, string[] _participantUris, AutomationModalitySettings[] _contextTypes, object[] _contextDatas)
        {
            // convert email address to standard identity
            IMContact cnt = _cntMgr.GetContactByUri(_participantUris[0]) as IMContact;

            // Only the first participant is used and the context arrays are ignored. The IM and
            // video cases need cnt to be non-null, meaning the first URI must resolve through
            // GetContactByUri to an IMContact.
            switch (_conversationModes)
            {
                case AutomationModalities.amIm:
                    OCConnectorHandler.RequestChatCall(cnt.Id);
                    break;
                case AutomationModalities.amAudioVideo:
                    // resolve email address to the contact id
                    OCConnectorHandler.RequestAudioCall(resolveParticipant(_participantUris[0]));
                    break;
                case AutomationModalities.amVideo:
                    OCConnectorHandler.RequestVideoCall(cnt.Id);
                    break;
                // Any value other than the three cases, such as a combination of them, is only
                // traced and no call is requested.
                default:
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClientAutomation::StartConversation unexpected conversation mode");
                    break;
            }

            return null;
        }

        public AsynchronousOperation StartConversationEx(AutomationModalities _conversationModes, string[] _participantUris, AutomationModalitySettings[] _contextTypes, object[] _contextDatas, object _callback, object _state) { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClientAutomation::StartConversationEx"); throw new NotImplementedException(); }
    }
}
