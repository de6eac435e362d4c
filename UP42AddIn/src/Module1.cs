using ArcGIS.Desktop.Framework.Contracts;

namespace UP42AddIn
{
    /// <summary>
    /// The add-in's module, declared in Config.daml; the host loads it with the add-in.
    /// </summary>
    internal class Module1 : Module
    {
    }
}
