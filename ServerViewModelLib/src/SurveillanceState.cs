/*
 * Declares four states, and an unset value defaults to the zero member NotConnectable.
 */
namespace ServerViewModelLib
{
    public enum SurveillanceState { NotConnectable, NotConnected, Error, Ok }
}
