namespace CentralModelLib.Model
{
    /// <summary>
    /// One output of an IO module; Idx counts from 1.
    /// </summary>
    public class IOOutputModel
    {
        public int Idx { get; set; }
    }
}
