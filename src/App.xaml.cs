using System.Windows;

namespace DalleRa
{
    public partial class App : Application
    {
    }
}
