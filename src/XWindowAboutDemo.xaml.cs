/*
 * An About window whose constructor sets TEXTBLOCK_ABOUT to fixed text once InitializeComponent
 * has created it.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolleRen
{
    public partial class XWindowAboutDemo : Window
    {
        public XWindowAboutDemo()
        {
            this.InitializeComponent();
            this.TEXTBLOCK_ABOUT.Text = "IXMEBEXTechnologies\n\nSolleRen Copyright ©  2013";
        }
    }
}
