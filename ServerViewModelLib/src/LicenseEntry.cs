/*
 * Declares two enums, whose zero-valued defaults are Common and None.
 */
namespace ServerViewModelLib
{
    public enum LicenseType { Common, Group }
    public enum LicenseSubject { None, Intercoms, Users, Hours, All };
}
