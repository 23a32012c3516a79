using System.Windows;
using Lorvator.Languages;

namespace HotKeys_Manager
{
    public partial class App : Application
    {
    }
}
