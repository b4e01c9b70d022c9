namespace SharedStyles
{
    /// <summary>The state an error call row is drawn in: the kind of error and whether it is new, started or solved.</summary>
    public enum ErrorCallViewStateEnum
    {
        ErrorCallElOperateNew,
        ErrorCallAudioStart,
        ErrorCallLiftStart,
        ErrorCallButtonStuckStart,
        ErrorCallButtonStuckNew,
        ErrorCallAudioNew,
        ErrorCallLiftNew,
        ErrorCallAudioSolved,
        ErrorCallLiftSolved,
        ErrorCallButtonStuckSolved
    }
}
