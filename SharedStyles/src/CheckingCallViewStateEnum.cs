namespace SharedStyles
{
    /// <summary>The state a checking call row is drawn in.</summary>
    public enum CheckingCallViewStateEnum
    {
        ReceivedCall,
        NotReceivedCall,
        DialedCallSucceded,
        DialedCallFailed
    }
}
