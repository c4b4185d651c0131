// TEMPORARY until 010's HelpSystem lands on main from the toolkit branch.
using System.Windows.Forms;

namespace Zalralix.Systems.HelpSystem
{
    static class Help
    {
        public static bool LoadingDialog { get; set; }
        public static void SetLoadingDialogPosition(Control c) { }
    }
}
