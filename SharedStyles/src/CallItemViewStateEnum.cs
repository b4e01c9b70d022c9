namespace SharedStyles
{
    /// <summary>The state a call list row is drawn in: its direction joined with how it went.</summary>
    public enum CallItemViewStateEnum
    {
        Other,
        IncomingCallRinging,
        IncomingCallAnswered,
        IncomingCallTransferred,
        IncomingCallCompletedElsewhere,
        OutgoingCallRinging,
        OutgoingCallAnswered
    }
}
