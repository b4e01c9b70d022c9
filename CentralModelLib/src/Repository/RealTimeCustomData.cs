/*
 * Reads parameter keys from a config file in the program's settings folder, taking each trimmed,
 * non-blank, non-comment line whole as a key with an empty value. Get finds a key, overwrites its
 * value with the given one and returns it, or null if absent. GetAll renders each pair as a "key:
 * value" line. Values are stored on the shared parameter objects, so an earlier Get changes what
 * GetAll shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppLib.Settings;

namespace CentralModelLib.Repository
{
    public class RealTimeCustomData
    {
        private static readonly string _realTimeDataCustomParamsFileName = "custom_params.cfg";
        private static readonly char[] commentedLinePrefixes = new char[] { ';', '#' };

        private readonly List<RealTimeParameter> _params;

        public List<RealTimeParameter> Params
        {
            get { return _params; }
        }

        public RealTimeCustomData()
        {
            this._params = new List<RealTimeParameter>();

            string filename = Path.Combine(CommonSettings.ProgramConfigCompanyAndProductAndAppPath, _realTimeDataCustomParamsFileName);

            if (File.Exists(filename))
            {
                using (StreamReader sr = File.OpenText(filename))
                {
                    while (!sr.EndOfStream)
                    {
                        string lin = sr.ReadLine().Trim();
                        // Trimming first lets an indented ';' or '#' still mark a comment, and the
                        // emptiness check keeps lin[0] in range.
                        if (!string.IsNullOrEmpty(lin) && !commentedLinePrefixes.Contains(lin[0]))
                        {
                            this._params.Add(new RealTimeParameter(lin));
                        }
                    }
                }
            }

        }

        public RealTimeParameter Get(string paramName, string value)
        {
            // Find stops at the first match, so with duplicate keys only the earliest line's
            // parameter gets the value.
            RealTimeParameter res = this.Params.Find(m => m.Key == paramName);
            if (res != null)
            {
                res.Value = value;
            }

            return res;
        }

        public string GetAll()
        {
            var sb = new System.Text.StringBuilder();
            foreach (var pr in this._params)
            {
                sb.Append(pr.Key + ": " + pr.Value + Environment.NewLine);
            }
            return sb.ToString();
        }
    }

    public class RealTimeParameter
    {
        public RealTimeParameter(string key)
        {
            this.Key = key;
            this.Value = string.Empty;
        }

        public string Key { get; }
        public string Value { get; set; }

    }
}
