using System;
using System.IO;
using System.Xml.Serialization;

namespace AppLib
{
    /// <summary>
    /// Saves and loads objects as XML files. Failures are logged and reported by the result,
    /// never thrown.
    /// </summary>
    public static class Serializer
    {
        private static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        public static bool Serialize(Type type, string fileName, object obj)
        {
            try
            {
                using (var writer = new StreamWriter(fileName))
                {
                    new XmlSerializer(type).Serialize(writer, obj);
                }
                return true;
            }
            catch (Exception e)
            {
                _logger.Error(e, "cannot save {0}", fileName);
                return false;
            }
        }

        public static bool Serialize<T>(string fileName, T obj)
        {
            return Serialize(typeof(T), fileName, obj);
        }

        /// <summary>
        /// On a missing or unreadable file obj becomes new T() and the result is false, so the
        /// caller always holds an instance.
        /// </summary>
        public static bool Deserialize<T>(string fileName, ref T obj) where T : new()
        {
            try
            {
                using (var reader = new StreamReader(fileName))
                {
                    obj = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                }
                if (obj != null)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                _logger.Warn("cannot load {0}: {1}", fileName, e.Message);
            }
            obj = new T();
            return false;
        }
    }
}
