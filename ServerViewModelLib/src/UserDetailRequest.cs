using System.Windows;
using NLog;

namespace ServerViewModelLib {
    /// <summary>
    /// Request message carrying a user.
    /// </summary>
    public class UserDetailRequest {
        /// <summary>
        /// The user the request refers to; null until assigned.
        /// </summary>
        public User Message { get; set; }
        public UserDetailRequest() {
        }
    }
}
