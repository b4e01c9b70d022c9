namespace CentralViewModelLib.DeviceInfo
{
    /// <summary>
    /// Kind of an audio unit of the HW setup. The repository, the blocks and the description
    /// filter and converter of the view each spell the kinds their own way; names of one kind
    /// share one value.
    /// </summary>
    public enum AudioUnitType
    {
        Unknown,
        MachineRoom,
        MachineRoomUnit = MachineRoom,
        MACHINE_ROOM = MachineRoom,
        Shaft,
        ShaftUnit = Shaft,
        SHAFT = Shaft,
        Compact,
        CompactUnit = Compact,
        COMPACT = Compact,
        Fireman,
        FiremanUnit = Fireman,
        FIREMAN = Fireman,
        Intercom,
        IntercomUnit = Intercom,
        INTERCOM = Intercom,
        Io,
        Car,
        CarUnit = Car,
        CAR = Car,
        Camera,
        CameraUnit = Camera,
        CAMERA = Camera,
        FiremanCar,
        FiremanPanelUnit = FiremanCar,
        FIREMAN_CAR = FiremanCar,
        ShaftAntivandal,
        LandingCallUnit = ShaftAntivandal,
        SHAFT_ANTIVANDAL = ShaftAntivandal
    }
}
