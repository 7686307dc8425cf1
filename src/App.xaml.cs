using System.Windows;

namespace DraleVia
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
    }
}
