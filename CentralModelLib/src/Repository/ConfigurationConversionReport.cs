/*
 * Collects the changes a configuration conversion made, each with a type and a message, and
 * reports whether there were any.
 */
using System;
using System.Collections.Generic;

namespace CentralModelLib.Repository
{
    public class ConfigurationConversionReport
    {
        /// <summary>
        /// True once at least one change has been added to the list.
        /// </summary>
        public bool AnyChanges { get { return Changes.Count > 0; } }
        public IList<ConfigurationConversionChange> Changes { get; private set; }
        public ConfigurationConversionReport()
        {
            Changes = new List<ConfigurationConversionChange>();
        }
    }

    public class ConfigurationConversionChange
    {
        public ConfigurationConversionType Type { get; internal set; }
        public string Message { get; internal set; }
    }
}
