using System.IO;

namespace AppLib.Settings
{
    /// <summary>
    /// One instance of the program's settings class T, read on first use from T's file in the
    /// user's settings folder (defaults when the file is missing) and written back by
    /// SaveConfigData.
    /// </summary>
    public static class AppConfigProvider<T> where T : class, new()
    {
        private static T _data;

        private static string FileName
        {
            get { return Path.Combine(CommonSettings.UserConfigCompanyAndProductAndAppPath, typeof(T).Name + ".config"); }
        }

        public static T GetConfigData
        {
            get
            {
                if (_data == null)
                {
                    Serializer.Deserialize(FileName, ref _data);
                }
                return _data;
            }
        }

        public static bool SaveConfigData()
        {
            return Serializer.Serialize<T>(FileName, GetConfigData);
        }
    }
}
