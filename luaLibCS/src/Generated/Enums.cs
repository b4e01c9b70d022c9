namespace luaLibCS.Generated.Enums {
  /// <summary>
  /// Notifications the unit's scripts raise; the value is the code the notification settings
  /// store. The names are those of the NotificationType_* resources; HOST_REACHABLE is internal
  /// and never configured, and is code 0, the code NotificationsRepository leaves out. The tree
  /// gives no other code: the rest follow in order.
  /// </summary>
  public enum NotificationType {
    HOST_REACHABLE = 0,
    SYS_RESCUE_END,
    SYS_AUDIO_ERROR,
    SYS_AUDIO_FIXED,
    SYS_BATTERY_REPLACE,
    SYS_BATTERY_REPLACED_OK,
    SYS_BUTTON_STUCK,
    SYS_BUTTON_UNSTUCK,
  }

  /// <summary>
  /// Events a status call reports: one for each notification of NotificationType, and those a
  /// program registers for its own unit's notifications. The tree fixes no value.
  /// </summary>
  public enum StatusCallEvent {
    RescueEnd,
    AudioError,
    AudioFixed,
    BatteryReplace,
    BatteryReplacedOk,
    ButtonStuck,
    ButtonUnstuck,
    StartupTest,
    StopTest,
    AuthentificationToolAccepted,
    TestingReady,
    LnDataToScanner,
  }
}

namespace luaLibCS.Generated {
  using luaLibCS.Generated.Enums;

  /// <summary>
  /// The script definitions the compiler works from: its script version and the notifications
  /// with the version that brought each in.
  /// </summary>
  internal static class Defs {
    /// <summary>
    /// The newest behaviour (NotificationModel.BehaviourTypes) is of version 3, as the
    /// behaviour filter of the notification view model describes.
    /// </summary>
    internal const int SCRIPT_VERSION = 3;

    /// <summary>
    /// The tree gives no notification a later version than the first.
    /// </summary>
    internal static readonly External.NotifDef[] Notifications = new External.NotifDef[] {
      new External.NotifDef(NotificationType.HOST_REACHABLE, 0),
      new External.NotifDef(NotificationType.SYS_RESCUE_END, 0),
      new External.NotifDef(NotificationType.SYS_AUDIO_ERROR, 0),
      new External.NotifDef(NotificationType.SYS_AUDIO_FIXED, 0),
      new External.NotifDef(NotificationType.SYS_BATTERY_REPLACE, 0),
      new External.NotifDef(NotificationType.SYS_BATTERY_REPLACED_OK, 0),
      new External.NotifDef(NotificationType.SYS_BUTTON_STUCK, 0),
      new External.NotifDef(NotificationType.SYS_BUTTON_UNSTUCK, 0),
    };
  }
}
