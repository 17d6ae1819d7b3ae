/*
 * Backs a proxy authentication dialog. On view load it sets the localized title and keeps the
 * view's password box. ApplySettings builds a NetworkCredential from UserName and the box's
 * SecurePassword, then closes the view with a true dialog result. Credential stays null until
 * ApplySettings runs with a loaded view.
 */
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using SpinFire.Common.Views;

namespace SpinFire.Common.ViewModels
{
	public class ProxyCredentialsViewModel : Screen
	{
		public string ProxyDescription => _proxyDescription;
		public string UserName { get => _username; set => this._username = value; }
		public NetworkCredential Credential { get => _credential; private set => this._credential = value; }

		private ProxyCredentialsView _proxyCredentialsView = null;
		PasswordBox _passwordBox = null;

		protected override void OnViewLoaded(object view)
		{
			this.DisplayName =
				Application.Current.TryFindResource("ProxyServerAuthenticationTitle").ToString();

            // The direct cast throws for any other view type. A null view leaves both view fields
            // null, so ApplySettings then does nothing.
            _proxyCredentialsView = (ProxyCredentialsView)view;
            if (_proxyCredentialsView != null)
            {
                _passwordBox = this._proxyCredentialsView.PasswordBox;
            }
			base.OnViewLoaded(view);
		}

		public void ApplySettings()
		{
			if (this._proxyCredentialsView != null)
			{
				this.Credential = new NetworkCredential(this.UserName, _passwordBox.SecurePassword);
				this._proxyCredentialsView.DialogResult = true;
				this._proxyCredentialsView.Close();
			}
		}


		public ProxyCredentialsViewModel(string proxyDescription)
		{
			_proxyDescription = proxyDescription;
		}

		private readonly string _proxyDescription;
		private string _username;
		private NetworkCredential _credential;
	}
}
