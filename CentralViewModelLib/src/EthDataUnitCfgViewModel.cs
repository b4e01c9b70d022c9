/*
 * Presents the port-forwarding settings of an Ethernet data unit as five fixed slots plus a
 * TCP/UDP choice list, each slot bound to configuration items from the repository's Options.
 * FillData binds the slots at construction when options already exist, and again after every
 * successful RepoChanged. If any of the five name items is missing, it unbinds all slots instead.
 * A failed repository change only clears IsPFwdCfgPresent, and Dispose detaches the handler and
 * unbinds the slots.
 */
using System.Collections.Generic;
using System.Linq;
using AppLib;
using CentralModelLib.Model;
using CentralModelLib.Repository;

namespace CentralViewModelLib
{
	/// <summary>
	/// Konfigurace datové jednotky Ethernet
	/// </summary>
	public class EthDataUnitCfgViewModel : ViewModelBase
	{
		ConfigurationRepository _repo;
		bool _isPFwdCfgPresent;
		/// <summary>
		/// Dostupné parametry pro PFwd
		/// </summary>
		public EthDataUnitPFwdViewModel[] PFwd { get; set; }
		/// <summary>
		/// Seznam povolených protokolů s názvem pro zobrazení
		/// </summary>
		public List<EthDataUnitProtocolViewModel> SupportedProtocols { get; set; }
		/// <summary>
		/// Je v konfiguraci přítomno nastavení PFwd
		/// </summary>
		public bool IsPFwdCfgPresent {
			get {
				return _isPFwdCfgPresent;
			}
			set {
				_isPFwdCfgPresent = value;
				OnPropertyChanged("IsPFwdCfgPresent");
			}
		}
		/// <summary>
		/// Konfigurace datové jednotky Ethernet
		/// </summary>
		/// <param name="repo">Repozitář konfigurace</param>
		public EthDataUnitCfgViewModel(ConfigurationRepository repo)
		{
			_repo = repo;
			repo.RepoChanged += repo_RepoChanged;

			IsPFwdCfgPresent = false;

			SupportedProtocols = new List<EthDataUnitProtocolViewModel>();
			SupportedProtocols.Add(new EthDataUnitProtocolViewModel() { ProtocolName = "TCP", Value = EthDataUnitFPwdProtocol.TCP });
			SupportedProtocols.Add(new EthDataUnitProtocolViewModel() { ProtocolName = "UDP", Value = EthDataUnitFPwdProtocol.UDP });

			// The array always has exactly five slots, and FillData and OnDispose loop over
			// indexes 0 to 4, so the array length must stay at five.
			PFwd = new EthDataUnitPFwdViewModel[5]{
				new EthDataUnitPFwdViewModel(),
				new EthDataUnitPFwdViewModel(),
				new EthDataUnitPFwdViewModel(),
				new EthDataUnitPFwdViewModel(),
				new EthDataUnitPFwdViewModel()
			};

			// Without options the slots stay unbound, so their properties return defaults such as
			// 0, false and TCP until a successful repository change arrives.
			if (_repo.Configuration != null && _repo.Configuration.Options != null) {
				FillData();
			}
		}

		void repo_RepoChanged(object sender, RepositoryResultEventArgs e)
		{
			if (e.Success) {
				FillData();
			} else {
				IsPFwdCfgPresent = false;
			}
		}

		void FillData()
		{
			var scriptTelnet = _repo.Configuration.Options.FirstOrDefault(x => x.Code == "_1510");
			var scriptWeb = _repo.Configuration.Options.FirstOrDefault(x => x.Code == "_1520");
			var scriptWebs = _repo.Configuration.Options.FirstOrDefault(x => x.Code == "_1530");
			var scriptSsh = _repo.Configuration.Options.FirstOrDefault(x => x.Code == "_1540");
			var scriptFtp = _repo.Configuration.Options.FirstOrDefault(x => x.Code == "_1550");

			// Forwarding counts as present only when every name item from _1510 to _1550 exists; a
			// single missing item unbinds all five slots.
			IsPFwdCfgPresent = scriptTelnet != null && scriptWeb != null
				&& scriptWebs != null && scriptSsh != null && scriptFtp != null;

			if (IsPFwdCfgPresent) {
				for (int i = 0; i < 5; i++) {
					// Slot n = i + 1 uses code _15n0 for the name, _15n3 for the external port,
					// _15n2 for the protocol, _15n1 for enabled, _15n4 for the internal address
					// and _15n5 for the internal port; for i = 2 that is _1530, _1533, _1532,
					// _1531, _1534 and _1535. A missing item becomes null and that property falls
					// back to its default.
					SetFPwd(PFwd[i],
						_repo.Configuration.Options.FirstOrDefault(x => x.Code == string.Format("_15{0}0", i + 1)),
						_repo.Configuration.Options.FirstOrDefault(x => x.Code == string.Format("_15{0}3", i + 1)),
						_repo.Configuration.Options.FirstOrDefault(x => x.Code == string.Format("_15{0}2", i + 1)),
						_repo.Configuration.Options.FirstOrDefault(x => x.Code == string.Format("_15{0}1", i + 1)),
						_repo.Configuration.Options.FirstOrDefault(x => x.Code == string.Format("_15{0}4", i + 1)),
						_repo.Configuration.Options.FirstOrDefault(x => x.Code == string.Format("_15{0}5", i + 1))
					);
				}
			} else {
				for (int i = 0; i < 5; i++) {
					SetFPwd(PFwd[i], null, null, null, null, null, null);
				}
			}
		}

		/// <summary>
		/// This only reorders the arguments into SetData's order of name, external port, enabled,
		/// internal port, internal address and protocol; passing them through in this method's
		/// order would bind items to the wrong properties.
		/// </summary>
		void SetFPwd(EthDataUnitPFwdViewModel fpwd, ConfigurationItem name = null, ConfigurationItem externalPort = null,
			ConfigurationItem protocol = null, ConfigurationItem enabled = null,
			ConfigurationItem internalAddress = null, ConfigurationItem internalPort = null)
		{
			fpwd.SetData(name, externalPort, enabled, internalPort, internalAddress, protocol);
		}

        protected override void OnDispose()
        {
            base.OnDispose();
			// Without this the repository would keep calling FillData on a disposed view model
			// through the event subscription.
			_repo.RepoChanged -= repo_RepoChanged;
			for (int i = 0; i < 5; i++) {
				SetFPwd(PFwd[i], null, null, null, null, null, null);
			}
		}
	}
}
