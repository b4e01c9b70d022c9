namespace CentralViewModelLib.DeviceInfo
{
    /// <summary>
    /// State of an audio unit: a base state from its required and active flags, or that base
    /// followed by the unit's device state (States), as the HW setup repository composes it. The
    /// upper-case names the state converter of the view uses share the value of the state they
    /// mean; the names it keeps apart (UNKNOWN, REQUIRED_AND_INCALL, the _IP states) have their own.
    /// </summary>
    public enum AudioUnitState
    {
        UNKNOWN,
        Ok,
        OK = Ok,
        RequiredAndOk,
        REQUIRED_AND_OK = RequiredAndOk,
        RequiredAndMissing,
        REQUIRED_AND_MISSING = RequiredAndMissing,
        Missing,

        OkDisconnected,
        OkConnected,
        CONNECTED = OkConnected,
        OkUpgrading,
        UPGRADING = OkUpgrading,
        OkReady,
        READY = OkReady,
        OkIn_Call,
        IN_CALL = OkIn_Call,

        RequiredAndOkDisconnected,
        RequiredAndOkConnected,
        REQUIRED_AND_CONNECTED = RequiredAndOkConnected,
        RequiredAndOkUpgrading,
        REQUIRED_AND_UPGRADING = RequiredAndOkUpgrading,
        RequiredAndOkReady,
        REQUIRED_AND_READY = RequiredAndOkReady,
        RequiredAndOkIn_Call,
        REQUIRED_AND_IN_CALL = RequiredAndOkIn_Call,

        RequiredAndMissingDisconnected,
        RequiredAndMissingConnected,
        RequiredAndMissingUpgrading,
        RequiredAndMissingReady,
        RequiredAndMissingIn_Call,

        REQUIRED_AND_INCALL,
        REQUIRED_AND_MISSING_IP,
        REQUIRED_AND_CONNECTED_IP,
        REQUIRED_AND_UPGRADING_IP
    }
}
