/*
 * Persists one ConnectModel in the file named at construction, keeping the password encrypted on
 * disk with Windows DPAPI for the current user. The Connect getter creates defaults and loads the
 * file on first access. LoadFromFile decrypts the stored password into the model, and SaveToFile
 * swaps in the encrypted form only while serializing. Dispose saves, and the overloads that take a
 * file name and the device transfer methods throw NotSupportedException.
 */
using AppLib;
using Communicator.Model;
using SharedStrings;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows;

namespace Communicator.Repository {
    public class ConnectRepository : RepositoryBase {
        /// <summary>
        /// This is the additional entropy passed to both Protect and Unprotect. The same bytes must
        /// be used on both sides, or decryption fails.
        /// </summary>
        static byte[] entropy = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        private ConnectModel connect;
        public ConnectModel Connect {
            get {
                // connect is assigned before LoadFromFile runs, so the Connect accesses inside
                // that method return this instance instead of recursing into the getter.
                if (connect == null) {
                    connect = new ConnectModel();
                    LoadFromFile();
                }
                return connect;
            }
        }

        private String fileName;

        /// <summary>
        /// Konstruktor pro tride
        /// </summary>
        /// <param name="fileName">Nazev ukladaciho souboru</param>
        public ConnectRepository(String fileName)
            : base() {
            if (fileName == null)
                throw new ArgumentNullException("fileName");
           
            this.fileName = fileName;            
        }


        public override void Dispose() {            
            SaveToFile();
        }


        /// <summary>
        /// Zapise Connect do lokalniho souboru
        /// </summary>
        /// <returns>False pri chybe, true jinak</returns>
        public bool SaveToFile() {
            // This replaces the in-memory password with its encrypted Base64 form while
            // serializing, and restores the plain text afterwards.
            String password = Connect.Password;
            Connect.Password = EncryptString(password);
            try {
                return Serializer.Serialize(typeof(ConnectModel), fileName, Connect);
            }
            finally {
                // The finally block restores the plain password even when serialization throws.
                Connect.Password = password;
            }
        }
        /// <summary>
        /// Nacte Connect z lokalniho souboru
        /// </summary>
        /// <returns>False pri chybe, true jinak</returns>
        public bool LoadFromFile() {
            bool success = Serializer.Deserialize<ConnectModel>(fileName, ref connect);
            // Any decryption failure yields an empty password. A null password, or one written
            // under another Windows account, therefore loads as blank instead of throwing.
            connect.Password = DecryptString(connect.Password);
            
            // Zobrazit pokrocile nastaveni jen pro adresu
            if (String.IsNullOrEmpty(Connect.Address)) {
                // This overrides any stored flag whenever the loaded Address is empty.
                Connect.IsAdvancedSettingsChecked = true;
            }
            
            return success;
        }


        public override bool SaveToFile(String fileName) {
            throw new NotSupportedException();
        }

        public override bool LoadFromFile(String fileName) {
            throw new NotSupportedException();
        }

        public override void LoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction) {
            throw new NotSupportedException();
        }

        public override void SaveToDevice(EventHandler<RepositoryResultEventArgs> doneAction) {
            throw new NotSupportedException();
        }



        /// <summary>
        /// The text is converted to UTF-16 bytes, protected with DPAPI for the current user, then
        /// Base64-encoded so the result fits in a string property.
        /// </summary>
        public static String EncryptString(String str) {
            return Convert.ToBase64String(
                 ProtectedData.Protect(
                      UnicodeEncoding.Unicode.GetBytes(str),
                      entropy,
                      DataProtectionScope.CurrentUser
                 )
            );
        }

        /// <summary>
        /// This reverses EncryptString. Any exception, whether from invalid Base64 or from failed
        /// unprotection, produces an empty string.
        /// </summary>
        public static String DecryptString(String str) {
            try {
                var res = ProtectedData.Unprotect(
                           Convert.FromBase64String(str),
                           entropy,
                           DataProtectionScope.CurrentUser
                      );
                return UnicodeEncoding.Unicode.GetString(res);
            }
            catch {
                return "";
            }
        }
        
    }
}
