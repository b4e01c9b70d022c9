/*
 * Message object carrying one User in its lowercase user property.
 */
namespace ServerViewModelLib {
    public class RemoveUserResponse {
        public User user { get; set; }
    }
}
