using System.Xml.Serialization;


namespace MileFen
{
    /// <summary>
    /// Logging callback delegate
    /// </summary>
    /// <param name="str">Message text</param>
	public delegate void LogDelegate(string str);

}
