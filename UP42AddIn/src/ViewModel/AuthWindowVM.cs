/*
 * Drives the login window. It takes a project id and key, authenticates against UP42 and stores
 * the endpoint, workspace id and credentials in the shared Global instance. It then raises the
 * credentials-success event so the dockpanes reload, and closes the window. Its controls stay
 * disabled for the whole attempt.
 */
using System;
using UP42AddIn.ViewModel.Commands;
using BRANEVO.Model.UP42Auth;
using BRANEVO.Endpoints;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Framework;
using System.IO;
using System.Net.Http;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Dialogs;

namespace UP42AddIn.ViewModel
{
    public class AuthWindowVM : BaseVM
    {

        /// <summary>
        /// Proj and Pkey are passed to UP42AuthEndpoint and, after success, copied to
        /// GlobalInstance so RenewToken can log in again; both are cleared when an attempt fails.
        /// </summary>
        private string proj = "";
        public string Proj
        {
            get { return proj; }
            set { proj = value; OnPropertyChanged("Proj"); }
        }
        private string pkey = "";
        public string Pkey
        {
            get { return pkey; }
            set { pkey = value; OnPropertyChanged("Pkey"); }
        }

        public AuthCommand AuthCommand { get; set; }
        public AuthCloseCommand AuthCloseCommand { get; set; }
        public OpenBrowserCommand AuthOpenBrowser { get; set; }
        private bool authControlEnabled;
        public bool AuthControlEnabled
        {
            get { return authControlEnabled; }
            set { authControlEnabled = value; OnPropertyChanged("AuthControlEnabled"); }
        }
        public AuthWindowVM()
        {
            AuthControlEnabled = true;
            AuthCommand = new AuthCommand(this);
            AuthCloseCommand = new AuthCloseCommand(this);
            AuthOpenBrowser = new OpenBrowserCommand(this);
        }

        /// <summary>
        /// Turns the controls off while the attempt runs. Any failure is caught and reported, and the
        /// controls are turned on again.
        /// </summary>
        public async void AuthenticateProject()
        {
            // Disabled controls stop a second attempt from starting while this one runs.
            AuthControlEnabled = false;
            UP42AuthEndpoint auth_instance = new UP42AuthEndpoint(Proj, Pkey);

            try
            {
                // The download folder is created up front so later downloads have a place to
                // write.
                if (!Directory.Exists(RootFolder))
                {
                    Directory.CreateDirectory(RootFolder);
                }
                await QueuedTask.Run(() =>
                {
                    // The active map view's map, if there is one, is set to WGS84 before any
                    // asset is loaded.
                    Map map = MapView.Active?.Map;

                    SpRef = SpatialReferenceBuilder.CreateSpatialReference(4326);

                    map?.SetSpatialReference(SpRef);
                });

                // The token is fetched before anything is stored, so a login that fails here
                // leaves the previous endpoint and workspace id in place.
                await auth_instance.authClient.EnsureAccessTokenAsync();
                GlobalInstance.AuthEndpoint = auth_instance;
                GlobalInstance.WorkspaceId = await auth_instance.getWorkspaceId();
                GlobalInstance.Username = Proj;
                GlobalInstance.Password = Pkey;
                GlobalInstance.InfoMessage = "Credentials successfully set";
                InfoWindow();
                // Set only after the modal success message is closed; the check below depends on
                // it.
                GlobalInstance.AuthSuccess = true;

            }
            catch (Exception e)
            {
                Proj = "";
                Pkey = "";
                GlobalInstance.AuthSuccess = false;
                GlobalInstance.InfoMessage = string.Format("An error occurred: {0}", e.Message);
                InfoWindow();

            }
            if (GlobalInstance.AuthSuccess)
            {
                // The reload is awaited before the window closes.
                await ApplicationFlowManager.TriggerCredetialsSuccessEvent(true);
                CloseAuthWindow();
            }
            AuthControlEnabled = true;
        }

        //Close the authentication window
        public void CloseAuthWindow()
        {

            foreach (System.Windows.Window window in System.Windows.Application.Current.Windows)
            {
                // Windows are matched by full type name, and only the first match is closed.
                if (window.GetType().ToString() == "UP42AddIn.View.AuthWindow")
                {
                    window.Close();
                    return;
                }
            }
        }


    }
}
