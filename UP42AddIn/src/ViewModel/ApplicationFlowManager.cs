using System;
using System.Threading.Tasks;

namespace UP42AddIn.ViewModel
{
    /// <summary>
    /// Events shared by the view models: a sign-in or a new page reloads the lists, and a drawn
    /// AOI reaches the catalog. Each handler is awaited in turn.
    /// </summary>
    public static class ApplicationFlowManager
    {
        public static event Func<bool, Task> CredentialsChangeSuccess;
        public static event Func<Task> PolygonSetSuccess;

        public static async Task TriggerCredetialsSuccessEvent(bool isReloadingBackend)
        {
            if (CredentialsChangeSuccess == null)
            {
                return;
            }
            foreach (Func<bool, Task> handler in CredentialsChangeSuccess.GetInvocationList())
            {
                await handler(isReloadingBackend);
            }
        }

        public static async Task TriggerPolygonSetSuccessEvent()
        {
            if (PolygonSetSuccess == null)
            {
                return;
            }
            foreach (Func<Task> handler in PolygonSetSuccess.GetInvocationList())
            {
                await handler();
            }
        }
    }
}
