using AppLib;
using CentralModelLib.Model;
using System.ComponentModel;
using SharedStrings;

namespace CentralViewModelLib
{
	/// <summary>
	/// Nastavení přesměrování na Ethernetové datové jednotce
	/// </summary>
	public class EthDataUnitPFwdViewModel : ViewModelBase, IDataErrorInfo
	{
		ConfigurationItem _nameItem;
		ConfigurationItem _externalPortItem;
		ConfigurationItem _enabled;
		ConfigurationItem _internalPortItem;
		ConfigurationItem _internalIPItem;
		ConfigurationItem _protocol;
		/// <summary>
		/// Název služby
		/// </summary>
		public string Name {
			get {
				if (_nameItem == null) {
					return null;
				}
				// With no bound item, every property returns a default (null, 0, false or TCP) and
				// the setters only raise change notification, so an unbound row can be edited
				// without effect.
				return _nameItem.Value.ToString();
			}
			set {
				if (_nameItem != null) {
					_nameItem.Value = value;
				}
				OnPropertyChanged("Name");
			}
		}
		/// <summary>
		/// Externí port
		/// </summary>
		public long ExternalPort {
			get {
				if (_externalPortItem == null) {
					return 0;
				}
				// The item value is unboxed as long, so it must hold a boxed long; another numeric
				// type throws InvalidCastException.
				return (long)_externalPortItem.Value;
			}
			set {
				if (_externalPortItem != null) {
					_externalPortItem.Value = value;
				}
				OnPropertyChanged("ExternalPort");
			}
		}
		/// <summary>
		/// Povoleno
		/// </summary>
		public bool Enabled {
			get {
				if (_enabled == null) {
					return false;
				}
				// Any nonzero stored value reads as enabled; writing stores only 1 or 0.
				return ((long)_enabled.Value == 0) ? false : true;
			}
			set {
				if (_enabled != null) {
					_enabled.Value = value ? 1L : 0L;
				}
				OnPropertyChanged("Enabled");
			}
		}
		/// <summary>
		/// Interní port
		/// </summary>
		public long InternalPort {
			get {
				if (_internalPortItem == null) {
					return 0;
				}
				return (long)_internalPortItem.Value;
			}
			set {
				if (_internalPortItem != null) {
					_internalPortItem.Value = value;
				}
				OnPropertyChanged("InternalPort");
			}
		}
		/// <summary>
		/// Interní IP adresa
		/// </summary>
		public string InternalIP {
			get {
				if (_internalIPItem == null) {
					return null;
				}
				return ((string)_internalIPItem.Value);
			}
			set {
				if (_internalIPItem != null) {
					_internalIPItem.Value = value;
				}
				OnPropertyChanged("InternalIP");
			}
		}
		/// <summary>
		/// Protokol
		/// </summary>
		public EthDataUnitFPwdProtocol Protocol {
			get {
				if (_protocol == null) {
					return EthDataUnitFPwdProtocol.TCP;
				}
				// The stored long is cast to the enum without a range check, so an unknown number
				// yields an undefined protocol value.
				return ((EthDataUnitFPwdProtocol)((long)_protocol.Value));
			}
			set {
				if (_protocol != null) {
					_protocol.Value = (long)value;
				}
				OnPropertyChanged("Protocol");
			}
		}
		/// <summary>
		/// Nastavení přesměrování
		/// </summary>
		/// <param name="nameItem">Konfigurační položka Name</param>
		/// <param name="externalPortItem">Konfigurační položka ExternalPort</param>
		/// <param name="enabled">Konfigurační položka Enabled</param>
		/// <param name="internalPortItem">Konfigurační položka InternalPort</param>
		/// <param name="internalIPItem">Konfigurační položka InternalIP</param>
		/// <param name="protocol">Konfigurační položka Protocol</param>
		public EthDataUnitPFwdViewModel(ConfigurationItem nameItem = null, ConfigurationItem externalPortItem = null,
			ConfigurationItem enabled = null,
			ConfigurationItem internalPortItem = null, ConfigurationItem internalIPItem = null,
			ConfigurationItem protocol = null)
		{
			SetData(nameItem, externalPortItem, enabled, internalPortItem, internalIPItem, protocol);
		}
		/// <summary>
		/// Nastavení dat do dat. jednotky Ethernet
		/// </summary>
		/// <param name="nameItem">Konfigurační položka Name</param>
		/// <param name="externalPortItem">Konfigurační položka ExternalPort</param>
		/// <param name="enabled">Konfigurační položka Enabled</param>
		/// <param name="internalPortItem">Konfigurační položka InternalPort</param>
		/// <param name="internalIPItem">Konfigurační položka InternalIP</param>
		/// <param name="protocol">Konfigurační položka Protocol</param>
		public void SetData(ConfigurationItem nameItem, ConfigurationItem externalPortItem, ConfigurationItem enabled,
			ConfigurationItem internalPortItem, ConfigurationItem internalIPItem, ConfigurationItem protocol)
		{
			_nameItem = nameItem;
			_externalPortItem = externalPortItem;
			_enabled = enabled;
			_internalIPItem = internalIPItem;
			_internalPortItem = internalPortItem;
			_protocol = protocol;

			// All six notifications are raised because every binding changes at once, including to
			// null when the rule is cleared.
			OnPropertyChanged("Protocol");
			OnPropertyChanged("InternalIP");
			OnPropertyChanged("InternalPort");
			OnPropertyChanged("Enabled");
			OnPropertyChanged("ExternalPort");
			OnPropertyChanged("Name");
		}

		#region Validace
		/// <summary>
		/// Chybová zpráva kontroly syntaxu konfigurace
		/// </summary>
		public string Error {
			get { return null; }
		}
		/// <summary>
		/// Indexer validace konfigurace
		/// </summary>
		/// <param name="columnName">Název sloupce</param>
		public string this[string columnName] {
			get {
				// Only the internal IP is validated, and only while bound; an empty address is
				// reported here because the item's own error may not cover it.
				if (columnName == "InternalIP" && _internalIPItem != null) {
					if (string.IsNullOrEmpty(InternalIP)) {
						return Resources.WrongFormat;
					} else {
						return _internalIPItem.Error;
					}
				} else {
					return null;
				}
			}
		}
		#endregion
	}
}
