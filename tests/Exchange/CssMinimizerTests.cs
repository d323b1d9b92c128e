/*
 * Checks that minimizing a stylesheet writes a sibling site.min.css in which the block remark, the
 * four-space indentation and the run of blank lines are gone, while the declarations stay and the
 * http font url comes out as https.
 */
using System.IO;
using Quaretix.InShop.DataExchange;
using Xunit;

namespace Tests.Exchange
{
    public class CssMinimizerTests
    {
        [Fact]
        public void MinimizeFileWritesAMinCopyWithoutRemarksAndIndentation()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "site.css");
            // The input has one feature for each assertion below: a remark, an indented
            // declaration, three blank lines in a row and an http url inside a font rule.
            File.WriteAllText(file, "/* header */\nbody {\n    color: red;\n}\n\n\n\na { font: url(http://fonts.example/x); }\n");

            CssMinimizer.MinimizeFileResult result = CssMinimizer.MinimizeFile(file, true);

            Assert.Equal(CssMinimizer.MinimizeResultEnum.MINIMIZED, result.Result);
            string min = File.ReadAllText(Path.Combine(dir, "site.min.css"));
            Assert.DoesNotContain("header", min);
            Assert.DoesNotContain("    color", min);
            Assert.Contains("color: red;", min);
            Assert.Contains("url(https://fonts.example/x)", min);
            Assert.DoesNotContain("\n\n\n", min);
        }
    }
}
