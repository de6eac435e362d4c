/*
 * Base of the view models: it gives every subclass the shared Global instance, modal dialog
 * helpers, browser and notification helpers, AOI polygon cleanup, token renewal and
 * property-change notification. Messages pass through GlobalInstance.InfoMessage, which callers
 * set before opening InfoWindow or DetailsWindow.
 */
using System;
using System.ComponentModel;
using ArcGIS.Desktop.Framework;
using BRANEVO.Endpoints;
using BRANEVO.Model.UP42Auth;
using UP42AddIn.View;
using System.Windows;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;
using System.Diagnostics;
using System.Net.Http;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace UP42AddIn.ViewModel
{
    public class BaseVM : INotifyPropertyChanged
    {
        /// <summary>
        /// Per-instance endpoint and token, separate from GlobalInstance.AuthEndpoint, which
        /// RenewToken and the dockpanes use.
        /// </summary>
        private UP42AuthEndpoint authEndpoint;
        private AuthResponse token;
        private string workspaceId = "";
        /// <summary>
        /// Both folders default to the same path; RootFolder raises no change notification, while
        /// RootFolderTarget does.
        /// </summary>
        private string rootFolder = @"c:\temp";
        private string rootFolderTarget = @"c:\temp";
        private SpatialReference spRef;
        /// <summary>
        /// Every view model reads and writes the same Global.Instance, which is how login results
        /// reach the dockpanes.
        /// </summary>
        public Global GlobalInstance
        {
            get
            {
                return Global.Instance;

            }
        }

        public UP42AuthEndpoint AuthEndpoint
        {
            get { return authEndpoint; }
            set { authEndpoint = value; }
        }

        public AuthResponse Token
        {
            get { return token; }
            set { token = value; }
        }

        public string WorkspaceId
        {
            get { return workspaceId; }
            set { workspaceId = value; OnPropertyChanged("WorkspaceId"); }
        }

        public string RootFolder
        {
            get { return rootFolder; }
            set { rootFolder = value; }
        }

        public string RootFolderTarget
        {
            get { return rootFolderTarget; }
            set { rootFolderTarget = value; OnPropertyChanged("RootFolderTarget"); }
        }

        public SpatialReference SpRef
        {
            get { return spRef; }
            set { spRef = value; OnPropertyChanged("SpRef"); }
        }

        /// <summary>
        /// Returns false and shows the connect message when no login has succeeded; the dockpane
        /// actions return early on false.
        /// </summary>
        public bool VerifyCredentials()
        {
            if (!GlobalInstance.AuthSuccess)
            {
                GlobalInstance.InfoMessage = "Please first connect with your UP42 account";
                InfoWindow();
                return false;
            }
            return true;
        }

        //Authentication window
        public void AuthWindow()
        {
            AuthWindow authWin = new AuthWindow();
            // ShowDialog blocks until the window closes, so code after these helpers runs only
            // once the user dismisses the dialog.
            authWin.ShowDialog();
        }
        //Information window

        public void InfoWindow()
        {
            // Topmost keeps the info and details dialogs above other windows.
            InfoWindow infoWin = new InfoWindow() { Topmost = true };
            infoWin.ShowDialog();
        }

        public void DetailsWindow()
        {
            DetailsWindow infoWin = new DetailsWindow() { Topmost = true };
            infoWin.ShowDialog();
        }

        public void CatalogDetailsWindow()
        {
            CatalogDetailsWindow infoWin = new CatalogDetailsWindow() { Topmost = true };
            infoWin.ShowDialog();
        }

        public void OrderWindow()
        {
            OrderWindow infoWin = new OrderWindow();
            infoWin.ShowDialog();
        }

        //Closes the given window
        public void CloseWindow(Object parameter)
        {
            var w = parameter as Window;
            w?.Close();
        }

        public void OpenWebBrowser(string url)
        {
            // UseShellExecute lets the system open the url with its default handler instead of
            // running it as a program.
            var processInfo = new ProcessStartInfo
            {
                FileName = url,
                UseShellExecute = true,
            };
            Process.Start(processInfo);
        }

        //Removes the AOI Polygon

        public void RemovePolygon()
        {
            // The polygon is disposed before the reference is cleared, and its coordinates are
            // dropped with it.
            if (GlobalInstance.AoiPolygon != null)
                GlobalInstance.AoiPolygon.Dispose();
            GlobalInstance.AoiPolygon = null;
            GlobalInstance.PolygonCoordinates = null;
        }

        //Shows a popup notification
        public void ShowNotification(string title, string message, string image)
        {
            MyNotification notification = new MyNotification()
            {
                Title = title,
                Message = message,
                ImageUrl = image,
            };
            FrameworkApplication.AddNotification(notification);
        }

        //This function renews the accesstoken
        public async System.Threading.Tasks.Task RenewToken()
        {
            //Expired token
            if (GlobalInstance.AuthEndpoint.authClient.IsTokenExpired(GlobalInstance.AuthEndpoint.authClient.accessToken))
            {
                //Token is expired
                //We create a new client with the credentials and update the member variable
                UP42AuthEndpoint auth_instance = new UP42AuthEndpoint(GlobalInstance.Username, GlobalInstance.Password);
                // Runs only when the current token is expired, and GlobalInstance.AuthEndpoint
                // must already be set by a login or the check above throws. A new endpoint is
                // built from the stored username and password, and it replaces the old one only
                // after a token is obtained.
                try
                {
                    await auth_instance.authClient.EnsureAccessTokenAsync();
                    GlobalInstance.AuthEndpoint = auth_instance;
                    GlobalInstance.AuthSuccess = true;
                }
                catch (HttpRequestException ep)
                {
                    // Only HttpRequestException is caught: the login is marked failed and
                    // reported, and other exceptions reach the caller.
                    GlobalInstance.AuthSuccess = false;
                    GlobalInstance.InfoMessage = string.Format("An error occurred: {0}", ep.Message);
                    InfoWindow();
                }
            }


        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the <see cref="PropertyChanged" /> event
        /// </summary>
        /// <param name="property_name">The name of the property that has changed</param>
        public void OnPropertyChanged([CallerMemberName] string property_name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
        }

        /// <summary>
        /// A notification that removes itself from the ArcGIS Pro notification list when clicked.
        /// </summary>
        internal class MyNotification : Notification
        {
            protected override void OnClick()
            {
                FrameworkApplication.RemoveNotification(this);
            }
        }
    }

}
