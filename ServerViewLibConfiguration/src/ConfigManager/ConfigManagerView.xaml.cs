/*
 * Hosts a configuration page that creates its view model on construction, binds it as data
 * context, and disposes it when the page itself is disposed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AppLib;
using ServerViewModelLib;


namespace ServerViewLib.Configuration.ConfigManager
{
	/// <summary>
	/// Interaction logic for ConfigManagerView.xaml
	/// </summary>
	public partial class ConfigManagerView : Page, IDisposable
	{
		private ConfigManagerViewModel cmvm;

		#region Constructor...
		public ConfigManagerView()
		{
			InitializeComponent();

			// The field keeps the same instance the bindings use, so Dispose releases exactly that
			// object.
			DataContext = cmvm = new ConfigManagerViewModel();
		}
		#endregion


		#region IDisposable Support

		public void Dispose()
		{
			if (cmvm != null)
			{
				cmvm.Dispose();
			}
		}

		#endregion

	}
}
