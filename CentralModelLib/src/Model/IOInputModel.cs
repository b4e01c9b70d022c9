namespace CentralModelLib.Model
{
    /// <summary>
    /// One input of an IO module and the actions it runs when it is activated and deactivated;
    /// Idx counts from 1.
    /// </summary>
    public class IOInputModel
    {
        public int Idx { get; set; }
        public IOActionModel ActivationAction { get; set; }
        public IOActionModel DeactivationAction { get; set; }
    }
}
