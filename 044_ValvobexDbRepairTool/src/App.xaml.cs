using System.Windows;
using Valvobex.DbRepairTool.Properties;

namespace Valvobex.DbRepairTool
{
    public partial class App : Application
    {
    }
}
