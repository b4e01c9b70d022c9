using System.Collections.Generic;

namespace CentralViewModelLib.ConfigAppData
{
    /// <summary>
    /// Codes of the configuration options the user starred.
    /// </summary>
    public class StarList : List<string>
    {
        /// <summary>
        /// Adds the code once when add is true, else removes it.
        /// </summary>
        public void AddOrRemove(string code, bool add)
        {
            if (!add)
                Remove(code);
            else if (!Contains(code))
                Add(code);
        }
    }
}
