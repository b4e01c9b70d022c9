/*
 * Request type whose only content is the Lift held in its Message property.
 */
namespace ServerViewModelLib
{
    public class DeleteLiftRequest
    {
        public Lift Message { get; set; }
    }
}
