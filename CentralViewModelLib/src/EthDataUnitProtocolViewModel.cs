using AppLib;
using CentralModelLib.Model;
using SharedStrings;
using CentralModelLib;

namespace CentralViewModelLib
{
	/// <summary>
	/// Protokol Ethernetové datové jednotky
	/// </summary>
	public class EthDataUnitProtocolViewModel : ViewModelBase
	{
		/// <summary>
		/// Název protokolu
		/// </summary>
		public string ProtocolName { get; set; }
		/// <summary>
		/// Hodnota protokolu
		/// </summary>
		public EthDataUnitFPwdProtocol Value { get; set; }
	}
}
