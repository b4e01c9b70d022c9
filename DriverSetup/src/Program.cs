/*
 * Declares a console entry point whose Main returns at once, doing nothing.
 */
namespace DriverSetup
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
