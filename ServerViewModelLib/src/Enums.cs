using System;

namespace ServerViewModelLib
{
    public enum StorageTreeViewType { Root, Storage }

    public enum StorageTreeViewState { NotInitialized, Initialized }

    public enum CheckingCallResult { Ok, Invalid, Error }

    public enum LiftConnectedState { NotConnectedToServer, ConnectedToServer, ConnectedToClient }

    public enum MenuType { Lifts, Users }

    public enum ClipMessageType { Create, Edit }

    public enum RoleGroupType { Lift }

    public enum LiftFuncFilter { FuncFilterBoth, FuncFilterFunctional, FuncFilterFunctionless }

    public enum ImportedType { LIFT, USER }

    [Flags]
    public enum LiftExportType { Basic = 1, Users = 2 }

    [Flags]
    public enum UserExportType { Basic = 1, Sip = 2, Lifts = 4 }

    /// <summary>Kind of a plan file action; no member is used yet.</summary>
    public enum ActionEnum { }

    /// <summary>Kind of a plan request; no member is used yet.</summary>
    public enum PlanRequestEnum { }

    public delegate void UserNotificationHandler(User user);
}
