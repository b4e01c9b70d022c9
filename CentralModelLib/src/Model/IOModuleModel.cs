namespace CentralModelLib.Model
{
    /// <summary>
    /// One IO module; Idx counts from 1.
    /// </summary>
    public class IOModuleModel
    {
        public int Idx { get; set; }
        public IOInputModel[] Inputs { get; set; }
        public IOOutputModel[] Outputs { get; set; }
    }
}
