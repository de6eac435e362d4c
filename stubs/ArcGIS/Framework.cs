// Stand-in for the GIS host's framework API (the host program is not rebuilt here): only the
// types and members that the add-in calls, with the least body that lets its code compile.
using System;
using System.Threading.Tasks;

namespace ArcGIS.Desktop.Framework
{
    public static class FrameworkApplication
    {
        public static DockPaneManager DockPaneManager { get; } = new DockPaneManager();

        public static Task SetCurrentToolAsync(string id)
        {
            return Task.CompletedTask;
        }

        public static void AddNotification(Notification notification)
        {
        }

        public static void RemoveNotification(Notification notification)
        {
        }
    }

    public class DockPaneManager
    {
        // The host finds the panes declared in Config.daml; none is loaded here
        public Contracts.DockPane Find(string id)
        {
            return null;
        }
    }

    public class Notification
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string ImageUrl { get; set; }

        protected virtual void OnClick()
        {
        }
    }
}

namespace ArcGIS.Desktop.Framework.Contracts
{
    public abstract class Module
    {
    }

    public abstract class DockPane
    {
        public void Activate()
        {
        }
    }

    public abstract class Button
    {
        protected virtual void OnClick()
        {
        }
    }
}

namespace ArcGIS.Desktop.Framework.Dialogs
{
    public static class MessageBox
    {
        public static void Show(string messageText)
        {
        }
    }
}

namespace ArcGIS.Desktop.Framework.Threading.Tasks
{
    public static class QueuedTask
    {
        public static Task Run(Action action, TaskCreationOptions creationOptions = TaskCreationOptions.None)
        {
            return Task.Run(action);
        }

        public static Task Run(Func<Task> function, TaskCreationOptions creationOptions = TaskCreationOptions.None)
        {
            return Task.Run(function);
        }
    }
}
