/*
 * Message object carrying a single LiftGroup in its Message property.
 */
namespace ServerViewModelLib {
    public class LiftGroupDetailRequest {
        public LiftGroup Message { get; set; }
    }
}
