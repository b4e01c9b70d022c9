/*
 * Carries an ERROR_CALL entity, a note string and the related ErrorCall row.
 */
using serverModelLib.Model;

namespace ServerViewModelLib
{
    public class SolverErrorResponse
    {
        public ERROR_CALL Data { get; set; }

        public string Note { get; set; }

        public ErrorCall Vm { get; set; }
    }
}
