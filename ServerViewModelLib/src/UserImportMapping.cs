/*
 * Maps CSV columns to User properties for a CsvHelper-based user import, and holds the request
 * data for that import. Each column name matches the property except two: LoginName fills Name and
 * ContactNum fills TelNum.
 */
using CsvHelper.Configuration;
using serverModelLib;

namespace ServerViewModelLib
{
    public class UserImportMapping : ClassMap<User>
    {
        #region Constructors

        public UserImportMapping()
        {
            // Each Map gives one header name; a file with the header LoginName sets User.Name.
            Map(m => m.Name).Name(new string[] { "LoginName" });
            Map(m => m.Password).Name(new string[] { "Password" });
            Map(m => m.FirstName).Name(new string[] { "FirstName" });
            Map(m => m.SurName).Name(new string[] { "SurName" });
            Map(m => m.Description).Name(new string[] { "Description" });
            Map(m => m.TelNum).Name(new string[] { "ContactNum" });
            Map(m => m.Email).Name(new string[] { "Email" });
            Map(m => m.Company).Name(new string[] { "Company" });
            Map(m => m.Role).Name(new string[] { "Role" });
            Map(m => m.SIPServer).Name(new string[] { "SIPServer" });
            Map(m => m.SIPRegistrar).Name(new string[] { "SIPRegistrar" });
            Map(m => m.SIPDomain).Name(new string[] { "SIPDomain" });
            Map(m => m.SIPUsername).Name(new string[] { "SIPUsername" });
            Map(m => m.SIPPassword).Name(new string[] { "SIPPassword" });
        }

        #endregion Constructors
    }

    /// <summary>
    /// Carries the opened CSV reader together with the line count used by the import.
    /// </summary>
    public class ImportUserRequest
    {
        #region Properties

        //import line number
        public int NumberOfLines { get; set; }

        public System.IO.StreamReader Stream { get; set; }

        #endregion Properties
    }
}
