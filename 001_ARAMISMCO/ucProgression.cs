/*
 * User control holding one label that fills it, transparent background.
 */
using System.Windows.Forms;

namespace Quatevia.ENCC.Aramis
{
    public partial class ucProgression : UserControl
    {
        public ucProgression()
        {
            InitializeComponent();
        }
    }
}
