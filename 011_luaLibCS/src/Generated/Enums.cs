namespace luaLibCS.Generated.Enums {
  /// <summary>
  /// Notifications the unit's scripts raise; the value is the code the scripts and the
  /// notification settings use. HOST_REACHABLE (0) is internal and never configured.
  /// </summary>
  public enum NotificationType {
    HOST_REACHABLE = 0,
    SYS_RESCUE_END = 1,
    SYS_AUDIO_ERROR = 2,
    SYS_AUDIO_FIXED = 3,
    SYS_BATTERY_REPLACE = 4,
    SYS_BATTERY_REPLACED_OK = 5,
    SYS_BUTTON_STUCK = 6,
    SYS_BUTTON_UNSTUCK = 7,
  }

  /// <summary>
  /// Events a status call reports; each has the code of the notification it answers.
  /// </summary>
  public enum StatusCallEvent {
    RescueEnd = 1,
    AudioError = 2,
    AudioFixed = 3,
    BatteryReplace = 4,
    BatteryReplacedOk = 5,
    ButtonStuck = 6,
    ButtonUnstuck = 7,
    StartupTest = 11,
    StopTest = 12,
    AuthentificationToolAccepted = 13,
    TestingReady = 15,
    LnDataToScanner = 16,
  }
}

namespace luaLibCS.Generated {
  using luaLibCS.Generated.Enums;

  /// <summary>
  /// The script definitions the compiler works from: its script version and the notifications
  /// with the version that brought each in.
  /// </summary>
  internal static class Defs {
    internal const int SCRIPT_VERSION = 3;

    internal static readonly External.NotifDef[] Notifications = new External.NotifDef[] {
      new External.NotifDef(NotificationType.HOST_REACHABLE, 0),
      new External.NotifDef(NotificationType.SYS_RESCUE_END, 0),
      new External.NotifDef(NotificationType.SYS_AUDIO_ERROR, 0),
      new External.NotifDef(NotificationType.SYS_AUDIO_FIXED, 0),
      new External.NotifDef(NotificationType.SYS_BATTERY_REPLACE, 1),
      new External.NotifDef(NotificationType.SYS_BATTERY_REPLACED_OK, 1),
      new External.NotifDef(NotificationType.SYS_BUTTON_STUCK, 2),
      new External.NotifDef(NotificationType.SYS_BUTTON_UNSTUCK, 2),
    };
  }
}
