/*
 * Runs the ring2mt program end to end by invoking its entry point with command-line arguments and
 * capturing what it writes to standard output. Each test writes Shift_JIS input files into a
 * temporary folder, runs the program, then checks either the converted entry blocks or the usage
 * message.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

namespace ring2mt.Tests
{
    public class ProgramTests
    {
        // The provider's own instance, not registered here, so only the program's registration lets it read.
        private static readonly Encoding sjis = CodePagesEncodingProvider.Instance.GetEncoding("shift_jis");

        /// <summary>
        /// プログラムを起動時と同じくエントリポイントから実行し、標準出力を返す
        /// </summary>
        private static string Run(params string[] args)
        {
            TextWriter saved = Console.Out;
            StringWriter output = new StringWriter();
            // Console output is redirected to a StringWriter and restored in the finally block, so
            // the real console comes back even if the program throws.
            Console.SetOut(output);
            try
            {
                Assembly.Load("ring2mt").EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(saved);
            }
            // Line endings are normalized so the expected strings match on both Windows and Unix.
            return output.ToString().Replace("\r\n", "\n");
        }

        private static void WriteEntry(string dir, string name, string title, string category, string date, string content)
        {
            File.WriteAllText(Path.Combine(dir, name), "<?xml version=\"1.0\" encoding=\"Shift_JIS\"?>\n<entry><article><id>山田</id><title>" + title
                + "</title><category>" + category + "</category><date>" + date + "</date><content>" + content + "</content></article></entry>\n", sjis);
        }

        [Fact]
        public void ConvertsEveryEntryWithMappedTags()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string catFile = Path.Combine(dir, "category.txt");
            File.WriteAllText(catFile, "# コード\tカテゴリ名\n3\t日記\n7\t旅行 記録\n", sjis);
            // Category "3+7" should resolve through both codes in the category file, and the space
            // in "旅行 記録" is expected to become an underscore in TAGS.
            WriteEntry(dir, "a.xml", "春の旅", "3+7", "2010-03-15 09:30", "桜が咲いた。");
            // The empty category and slash-separated date check for an empty TAGS line and the
            // same normalized DATE format.
            WriteEntry(dir, "b.xml", "無題", "", "2010/03/15 09:30", "本文です。");

            string output = Run(dir, catFile);
            // The folder is deleted before any assertion runs, so a failing assertion does not
            // leave it behind.
            Directory.Delete(dir, true);

            string[] blocks = output.Split("--------\n", StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, blocks.Length);
            string tagged = Array.Find(blocks, b => b.Contains("TITLE: 春の旅\n"));
            string untagged = Array.Find(blocks, b => b.Contains("TITLE: 無題\n"));
            Assert.Contains("AUTHOR: 山田\n", tagged);
            Assert.Contains("CATEGORY: 移行項目\nTAGS: 日記,旅行_記録\nDATE: 03/15/2010 09:30:00\n", tagged);
            Assert.Contains("BODY:\n桜が咲いた。\n", tagged);
            Assert.Contains("TAGS: \nDATE: 03/15/2010 09:30:00\n", untagged);
            Assert.Contains("BODY:\n本文です。\n", untagged);
        }

        [Fact]
        public void WrongArgumentCountPrintsUsageOnly()
        {
            Assert.Equal("引数の指定が誤っています。書式：ring2mt エントリ対象フォルダ カテゴリファイル名\n", Run("entries"));
        }
    }
}
