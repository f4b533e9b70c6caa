/*
 * Checks the application shell: running the program's entry point with the calcsign argument must
 * write the program signature as the first line of aramis.sig, and the menu text must become
 * exactly ten top-level tree nodes, one per non-empty line and in the same order.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Quatevia.ENCC.Aramis.Tests
{
    [Collection("Etat")]
    public class AramisTests
    {
        [Fact]
        public void CalcsignEcritLaSignatureDuProgramme()
        {
            // The entry point is static, so it is invoked by reflection with a null target and the
            // argument array wrapped as its single parameter.
            typeof(Aramis).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "calcsign" } });
            string signature = File.ReadLines(Etat.CheminApplication + "aramis.sig", Encoding.Default).First();
            Assert.Equal(new Aramis().CalcCtlVersion(""), signature);
        }

        [Fact]
        public void LeMenuAfficheSesDixLignes()
        {
            string menu = Properties.Resources.Menu;
            using (Aramis aramis = new Aramis(menu))
            {
                TreeView tvMenu = aramis.Controls.OfType<TreeView>().Single();
                // Splitting on both CR and LF leaves empty strings between the two characters of
                // each CRLF, so these are filtered out before the texts are compared one by one
                // with the node texts.
                Assert.Equal(menu.Split('\r', '\n').Where(l => l != ""), tvMenu.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(10, tvMenu.Nodes.Count);
            }
        }
    }
}
