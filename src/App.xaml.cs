using System.Windows;

namespace SolleRen
{
    public partial class App : Application
    {
    }
}
