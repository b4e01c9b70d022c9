using System;
using System.Collections.Generic;

namespace CentralModelLib.Model
{
    /// <summary>
    /// A named action that inputs run on activation or deactivation; Idx identifies it across the
    /// inputs that refer to it.
    /// </summary>
    public class IOActionModel
    {
        public IOActionModel()
        {
            Behavior = new List<IOBehaviorModel>();
        }

        public Guid Idx { get; set; }
        public string Name { get; set; }
        public List<IOBehaviorModel> Behavior { get; set; }
    }
}
