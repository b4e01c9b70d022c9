/*
 * Reads and updates a device's identity, clock, password and restart state over a transaction
 * tunnel, keeping the results in a DeviceInfo model. Each operation registers the caller's handler
 * with SetDoneAction, builds a Sequence of file transfers aimed at TargetId and TargetTunnel, and
 * starts it. A completion callback then updates the model, raises change notifications and calls
 * Done. Device identity comes from a received XML file parsed by ParseHwInfoFromFile, which
 * LoadFromFile also uses. The tmpFileHelper field carries the local file from each start to its
 * callback.
 */
using System;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;
using System.Xml.Linq;
using pclibCS.External;
using System.IO;
using AppLib;
using SharedStrings;

namespace CentralModelLib.Repository
{
	public class DeviceInfoRepository : RepositoryBase
	{
		private Model.DeviceInfo _deviceInfo;
		public Model.DeviceInfo DeviceInfo
		{
			get { return _deviceInfo; }
			set { _deviceInfo = value; }
		}

		/// <summary>
		/// Reassigned by every operation before Start and read again in that operation's callback,
		/// so it refers to the file of the most recently started operation.
		/// </summary>
		FileInfo tmpFileHelper;
		private const string CENTRAL_UNIT = "CentralUnit";
		private const string SERIAL_NUMBER = "sn";
		private const string FW_VERSION = "fw_version";
		private const string FW_BUILD_AT = "fw_build_at";
		private const string VM_LANG = "vm_lang";
		private const string VM_CRC = "vm_crc";
		private const string HW_VERSION = "hw_version";
		private const string SCRIPT_VERSION = "script_version";
		private const string MAC_ADDRESS = "mac_address";
		private const string EXT_LINE_UNIT = "ExtLineUnit";
		private const string EXT_DATA_UNIT = "ExtDataUnit";
		private const string TYPE = "type";
		private const string RESTART_LINE = "restart 1\n";
		/// <summary>
		/// Public codes that can be compared with the ExtDataUnitType value parsed from the
		/// ExtDataUnit element's type attribute.
		/// </summary>
		public const int EXT_DATA_UNIT_TYPE_ETH = 31;
		public const int EXT_DATA_UNIT_TYPE_RS232 = 30;
		/// <summary>
		/// Name of the XML element that ParseHwInfoFromFile reads the main unit attributes from.
		/// </summary>
		string _unitString;
		public DeviceInfoRepository(string unitString, Model.CentralUnitType unitType, bool disableScripts = false)
		{
			// A null unitString falls back to the CentralUnit element.
			_unitString = unitString == null ? CENTRAL_UNIT : unitString;
			_deviceInfo = new Model.DeviceInfo( disableScripts );
			_deviceInfo.UnitType = unitType;
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Action is called after successful restart
		/// </summary>
		public event Action SuccessfullyRestarted;

		/// <summary>
		/// Fetches three items in one sequence. The order of the Add calls fixes the indexes that
		/// LoadedFromDeviceDone reads: 0 is hwinfo.xml, 1 is the device time and 2 is the CRC of
		/// settings.xsd.
		/// </summary>
		public override void LoadFromDevice(EventHandler<AppLib.RepositoryResultEventArgs> doneAction)
		{
			SetDoneAction( doneAction );

			Sequence tr = new Sequence( allTransDone: LoadedFromDeviceDone );
			tr.TargetId = base.TargetId;
			tr.Tunnel = TargetTunnel;


			tmpFileHelper = new FileInfo( Path.GetTempFileName())
			{
				Attributes = FileAttributes.Temporary
			};
			tr.Add( new RecvFile( "/proc/hwinfo.xml", tmpFileHelper.FullName ) );


			// This second assignment replaces the field, so afterwards tmpFileHelper refers to the
			// time file. The hwinfo file is later found through its transaction's LocalPath
			// instead.
			tmpFileHelper = new FileInfo(Path.GetTempFileName())
			{
				Attributes = FileAttributes.Temporary
			};
			tr.Add( new RecvFile( "/proc/time", tmpFileHelper.FullName ) );
			
			tr.Add( new FileCRC( "/cfg/settings.xsd"));

			tr.BusyString = Resources.DeviceInfoLoadingBusyString;
			tr.Start();
		}

		/// <summary>
		/// Completion callback for LoadFromDevice. Any exception thrown while parsing or reading,
		/// including a missing required attribute, is caught. It turns into a failed result, and
		/// the callback still notifies listeners and calls Done.
		/// </summary>
		void LoadedFromDeviceDone( TransactionCollBase coll )
		{
			Sequence seq = (Sequence)coll;
			DeviceInfoRepositoryResultEventArgs e;
			string info = null;
			try
			{
				if ( !seq.Transactions[0].Error )
				{
					// A missing unit element makes the parser return false; the throw then sends
					// control to the catch block with that info text.
					if ( !ParseHwInfoFromFile( ( (RecvFile)seq.Transactions[0] ).LocalPath ) )
					{
						info = "LIP";
						throw new Exception();
					}
				}

				// The CRC result is optional: its failure does not affect Success below.
				if ( !seq.Transactions[2].Error )
				{
					_deviceInfo.SchemeCrc = ( (FileCRC)seq.Transactions[2] ).Crc;
					OnPropertyChanged( "SchemeCRC" );
				}

				if ( !seq.Transactions[1].Error )
				{
					FileInfo file = tmpFileHelper;
					if ( file.Exists )
					{
						using ( StreamReader reader = file.OpenText() )
						{
							double dtSec;
							// The file holds seconds since the Unix epoch as text. For example,
							// "3600.5" gives one hour and half a second after midnight UTC. Text
							// that does not parse leaves the previous time in place.
							if ( double.TryParse( reader.ReadToEnd(), out dtSec ) )
							{
								_deviceInfo.ActualDeviceTime = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ).AddSeconds( dtSec );
							}
						}
						file.Delete();
					}
					else
					{
						_deviceInfo.ActualDeviceTime = null;
					}
				}

				// Success depends only on the hwinfo and time transfers, not on the CRC.
				// DisconnectedByHost is set if either of those two transfers was dropped by the
				// host.
				e = new DeviceInfoRepositoryResultEventArgs()
				{
					HwInfoFileName = ( (RecvFile)seq.Transactions[0] ).LocalPath,
					Success = !seq.Transactions[0].Error && !seq.Transactions[1].Error,
					Info = "Device info was not loaded.",
					DisconnectedByHost = seq.Transactions[0].ErrorSource == TransactionErrorSourceType.DisconnectedByHost || seq.Transactions[1].ErrorSource == TransactionErrorSourceType.DisconnectedByHost,
				};
			}
			catch 
			{
				e = new DeviceInfoRepositoryResultEventArgs()
				{
					Success = false,
					Info = info == null ? "Device info was not loaded (invalid incoming file)." : info,
					DisconnectedByHost = seq.Transactions[0].ErrorSource == TransactionErrorSourceType.DisconnectedByHost || seq.Transactions[1].ErrorSource == TransactionErrorSourceType.DisconnectedByHost,
				};
			}

			OnRepoChanged( e );
			// The hwinfo file named in HwInfoFileName is deleted right after Done returns, so
			// handlers must read it inside the callback.
			Done( e );

			try
			{
				if ( !seq.Transactions[0].Error )
				{
					File.Delete( ( (RecvFile)seq.Transactions[0] ).LocalPath );
				}
			}
			catch { }
		}

		/// <summary>
		/// Returns false only when the unit element is absent. A missing sn, fw_version or vm_lang
		/// attribute throws instead, so callers must catch.
		/// </summary>
		bool ParseHwInfoFromFile( string fileName )
		{
			var centralUnitElement = XElement.Load( fileName ).Element( _unitString );
			if ( centralUnitElement == null )
				return false;

			_deviceInfo.SerialNumber = centralUnitElement.Attribute( SERIAL_NUMBER ).Value;
			// A value of "1.2.3.4.5" gives ELnVersion(1,2,3,4,5). Fewer than five parts, or any
			// part outside 0 to 255, falls back to all zeros.
			var versions = centralUnitElement.Attribute( FW_VERSION ).Value.Split( new char[] { '.' } );
			try
			{
				_deviceInfo.FwVersion = new ELnVersion(
					byte.Parse( versions[0] ),
					byte.Parse( versions[1] ),
					byte.Parse( versions[2] ),
					byte.Parse( versions[3] ),
					byte.Parse( versions[4] ) );
			}
			catch
			{
				_deviceInfo.FwVersion = new ELnVersion( 0, 0, 0, 0, 0 );
			}
			OnPropertyChanged( "FwVersion" );

			OnPropertyChanged( "SerialNumber" );

			_deviceInfo.VoiceMenuLanguage = centralUnitElement.Attribute( VM_LANG ).Value;
			OnPropertyChanged( "VoiceMenuLanguage" );

			// An absent hw_version or script_version attribute keeps the previous model value, yet
			// the change notification is raised anyway.
			if ( centralUnitElement.Attribute( HW_VERSION ) != null )
				_deviceInfo.HwVersion = centralUnitElement.Attribute( HW_VERSION ).Value;
			OnPropertyChanged( "HwVersion" );

			if ( centralUnitElement.Attribute( SCRIPT_VERSION ) != null )
			{
				_deviceInfo.ScriptVersion = int.Parse( centralUnitElement.Attribute( SCRIPT_VERSION ).Value );
			}
			OnPropertyChanged( "ScriptVersion" );

			if ( centralUnitElement.Attribute( MAC_ADDRESS ) != null )
			{
				_deviceInfo.MacAddress = centralUnitElement.Attribute( MAC_ADDRESS ).Value;
			}
			else
			{
				_deviceInfo.MacAddress = null;
			}
			OnPropertyChanged( "MacAddress" );

			// If an ExtLineUnit element has a mac_address, it overrides the address taken from the
			// main unit.
			centralUnitElement = XElement.Load( fileName ).Element( EXT_LINE_UNIT );
			if ( centralUnitElement != null )
			{
				if ( centralUnitElement.Attribute( MAC_ADDRESS ) != null )
				{
					_deviceInfo.MacAddress = centralUnitElement.Attribute( MAC_ADDRESS ).Value;
				}
				OnPropertyChanged( "MacAddress" );
			}

			centralUnitElement = XElement.Load( fileName ).Element( EXT_DATA_UNIT );
			_deviceInfo.IsExtDataUnit = centralUnitElement != null;
			if ( centralUnitElement != null )
			{
				int type = 0;
				_deviceInfo.ExtDataUnitHwVersion = centralUnitElement.Attribute( HW_VERSION ).Value;
				// An unparsable type leaves the value 0.
				int.TryParse( centralUnitElement.Attribute( TYPE ).Value, out type );
				_deviceInfo.ExtDataUnitType = (DataUnits)type;
				OnPropertyChanged( "ExtDataUnitHwVersion" );
			}
			else
			{
				_deviceInfo.ExtDataUnitType = 0;
			}

			OnPropertyChanged( "ExtDataUnitType" );
			OnPropertyChanged( "IsExtDataUnit" );
			return true;
		}

		public override bool SaveToFile( string fileName )
		{
			return false;
		}

		/// <summary>
		/// Wraps ParseHwInfoFromFile so that a missing file, malformed XML or a missing attribute
		/// all yield false.
		/// </summary>
		public override bool LoadFromFile( string fileName )
		{
			try
			{
				return ParseHwInfoFromFile( fileName );
			}
			catch
			{
				return false;
			}
		}

		public override void SaveToDevice( EventHandler<AppLib.RepositoryResultEventArgs> doneAction )
		{
		}

		/// <summary>
		/// Sends the caller's file at fullPath as the device time and deletes that file once the
		/// transfer finishes, whether or not it succeeded. Only Done is called here, with no
		/// OnRepoChanged.
		/// </summary>
		public void SaveTimeToDevice( EventHandler<AppLib.RepositoryResultEventArgs> doneAction, string fullPath )
		{
			SetDoneAction( doneAction );

			Sequence tr = new Sequence( allTransDone: coll => {}, tranDone: (tran, error, source) => 
				{
					tmpFileHelper.Delete();
					Done( error ? new RepositoryResultEventArgs() { Success = false, Info = "Cannot update time settings" } : new RepositoryResultEventArgs() { Success = true, Info = "Time settings updated sucessfully" } );
				}, tranProgress: (tran, progress) => { } );
			tr.TargetId = base.TargetId;
			tr.Tunnel = TargetTunnel;

			tmpFileHelper = new FileInfo( fullPath )
			{
				Attributes = FileAttributes.Temporary
			};

			tr.BusyString = "Time update in progress";
			tr.Add( new SendFile( "proc/time", tmpFileHelper.FullName ) );
			tr.Start();
		}

		/// <summary>
		/// Reads only the device time, parsing it the same way as LoadFromDevice. The received temp
		/// file is deleted on both the failure and the success paths.
		/// </summary>
		public void LoadTimeFromDevice( EventHandler<AppLib.RepositoryResultEventArgs> doneAction )
		{
			SetDoneAction( doneAction );

			Sequence seq = new Sequence( allTransDone: col => 
				{
					if ( !col.Success )
					{
						var resultError = new RepositoryResultEventArgs() { Success = false, Info = "Cannot update time settings" };
						OnRepoChanged( resultError );
						Done( resultError );
						tmpFileHelper.Delete();
						return;
					}

					RepositoryResultEventArgs result = new RepositoryResultEventArgs() { Success = true, Info = "Time settings loaded sucessfully" };
					FileInfo file = tmpFileHelper;
					if ( file.Exists )
					{
						using ( StreamReader reader = file.OpenText() )
						{
							double dtSec;
							if ( double.TryParse( reader.ReadToEnd(), out dtSec ) )
							{
								_deviceInfo.ActualDeviceTime = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ).AddSeconds( dtSec );
							}
						}
						file.Delete();
					}
					else
					{
						_deviceInfo.ActualDeviceTime = null;
					}

					OnRepoChanged( result );
					Done( result );
				}, tranProgress: (tran, progress) => { } );
			seq.TargetId = base.TargetId;
			seq.Tunnel = TargetTunnel;
			tmpFileHelper = new FileInfo(Path.GetTempFileName())
			{
				Attributes = FileAttributes.Temporary
			};
			seq.BusyString = Resources.ConfigurationRepositoryLoadingBusyString;
			seq.Add( new RecvFile( "/proc/time", tmpFileHelper.FullName ) );
			seq.Start();
		}

		void OnPropertyChanged( string propertyName )
		{
			if ( PropertyChanged != null )
				PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs( propertyName ) );
		}

		/// <summary>
		/// Sends the first 30 characters of Externals.ComputeHash applied to NewPassword. On
		/// success it stores NewPassword in the global login context and then clears both password
		/// fields. Substring throws before the sequence starts if the hash is shorter than 30
		/// characters.
		/// </summary>
		public void SavePasswordToDevice( EventHandler<AppLib.RepositoryResultEventArgs> doneAction )
		{
			SetDoneAction( doneAction );

			Sequence seq = new Sequence( allTransDone: col =>
			{
				if ( !col.Success )
				{
					var resultError = new RepositoryResultEventArgs() { Success = false, Info = "Cannot save password" };
					OnRepoChanged( resultError );
					Done( resultError );
					tmpFileHelper.Delete();
					return;
				}

				LnApp.LnMain.LoginContext.Password = _deviceInfo.NewPassword;
				_deviceInfo.NewPassword = "";
				_deviceInfo.CurrentPassword = "";

				tmpFileHelper.Delete();

				RepositoryResultEventArgs result = new RepositoryResultEventArgs() { Success = true, Info = "New password save successfully." };
				OnRepoChanged( result );
				Done( result );
			}, tranProgress: (tran, progress) => { } );
			seq.TargetId = base.TargetId;
			seq.Tunnel = TargetTunnel;
			seq.BusyString = Resources.ConfigurationRepositoryLoadingBusyString;
			tmpFileHelper = new FileInfo( Path.GetTempFileName() )
			{
				Attributes = FileAttributes.Temporary
			};
			File.WriteAllText( tmpFileHelper.FullName, Externals.ComputeHash( _deviceInfo.NewPassword ).Substring( 0, 30 ) );
			seq.Add( new SendFile( "/proc/setpwd", tmpFileHelper.FullName ) );
			seq.Start();
		}

		/// <summary>
		/// Besides the base reset, clears any password text held in the model.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			_deviceInfo.NewPassword = "";
			_deviceInfo.CurrentPassword = "";
		}

		/// <summary>
		/// Sends the restart command text as a file to the device shell path. On success,
		/// SuccessfullyRestarted is raised before Done; on failure only Done runs. Neither path
		/// calls OnRepoChanged.
		/// </summary>
		public void RestartDevice( EventHandler<AppLib.RepositoryResultEventArgs> doneAction )
		{
			SetDoneAction( doneAction );

			Sequence seq = new Sequence( allTransDone: col =>
			{
				if ( !col.Success )
				{
					var resultError = new RepositoryResultEventArgs() { Success = false, Info = "Cannot restart" };
					Done( resultError );
					tmpFileHelper.Delete();
					return;
				}
				if ( SuccessfullyRestarted != null )
					SuccessfullyRestarted();

				tmpFileHelper.Delete();
				RepositoryResultEventArgs result = new RepositoryResultEventArgs() { Success = true, Info = "Restarted successfully."};
				Done( result );
			}, tranProgress: (tran, progress) => { } );
			seq.TargetId = base.TargetId;
			seq.Tunnel = TargetTunnel;
			tmpFileHelper = new FileInfo( Path.GetTempFileName() )
			{
				Attributes = FileAttributes.Temporary
			};
			File.WriteAllText( tmpFileHelper.FullName, RESTART_LINE );
			seq.Add( new SendFile( "/proc/shell", tmpFileHelper.FullName ) );
			seq.Start();
		}
	}
}
