/*
 * Reads a tab-separated Shift_JIS category file into catData, then turns each .xml file in the
 * input folder into a text entry written to the console. SetInputParam must run first, since it
 * stores the folder and loads the categories that mainFileLoop and getCategoryName later depend
 * on. For each file, articleCreate prints fixed header lines, the tags, the reformatted date and
 * the body. getCategoryName turns a '+'-joined list of category keys into a comma-separated string
 * of names through catData. Nothing is written to disk; all output goes to standard output.
 */
using System;
using System.IO;
using Microsoft.VisualBasic.FileIO;
using System.Collections.Generic;
using System.Xml;
using System.Text;

namespace ring2mt
{
    class ring2mt
    {
        public string inDirName;
        /// <summary>
        /// Key is the first column and value the second, both with spaces turned into underscores;
        /// a repeated key makes Add throw.
        /// </summary>
        public Dictionary<string, string> catData = new Dictionary<string, string>();

        /// <summary>
        /// 入力パラメータの異常チェック
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool SetInputParam(string[] args)
        {
            // Any count other than exactly two prints the usage message and returns false, so Main
            // skips the conversion.
            if (args.Length != 2)
            {
                Console.WriteLine("引数の指定が誤っています。書式：ring2mt エントリ対象フォルダ カテゴリファイル名");
                return false;
            }
            else
            {
                inDirName = args[0];
                setCategory(args[1]);
                return true;
            }
        }

        /// <summary>
        /// カテゴリファイルの取り込みループ
        /// </summary>
        /// <param name="catFileNmae">カテゴリファイル名</param>
        /// <returns>取り込み成否の判定</returns>
        public bool setCategory(string catFileNmae)
        {
            using TextFieldParser parser = new TextFieldParser(catFileNmae, Encoding.GetEncoding("Shift_JIS"));
            parser.TextFieldType = FieldType.Delimited;
            parser.SetDelimiters("\t");
            // Lines starting with # are skipped as comments.
            parser.CommentTokens = new string[] { "#" };
            parser.HasFieldsEnclosedInQuotes = true;

            // Ignore leading and trailing whitespace
            parser.TrimWhiteSpace = true;

            while (!parser.EndOfData)
            {
                //Process row
                string[] fields = parser.ReadFields();
                // Assumes each row has at least two fields; a one-field row throws when index 1 is
                // read. Extra fields are ignored.
                fields[0] = fields[0].Replace(" ", "_");
                fields[1] = fields[1].Replace(" ", "_");
                catData.Add(fields[0], fields[1]);
            }
            return true;
        }

        /// <summary>
        /// エントリ－ファイルの取り込みループ
        /// </summary>
        /// <returns>取り込み成否の判定</returns>
        public bool mainFileLoop()
        {
            string[] inFiles = Directory.GetFiles(inDirName, "*.xml");

            foreach (string fileName in inFiles)
            {
                articleCreate(fileName);
            }
            return true;
        }

        /// <summary>
        /// エントリ－ファイルの分割加工
        /// </summary>
        /// <param name="inFileName">分割元ファイル名</param>
        /// <returns>分割元ファイル名への分割加工成否の判定</returns>
        public bool articleCreate(string inFileName)
        {
            XmlDocument xDoc1 = new XmlDocument();
            // With no resolver, loading does not fetch external resources such as DTDs.
            xDoc1.XmlResolver = null;
            using StreamReader reader = new StreamReader(inFileName, Encoding.GetEncoding("shift_jis"));
            xDoc1.Load(reader);
            // ルート要素
            XmlNode root = xDoc1.DocumentElement;

            // Every XPath here is absolute, so the root element must be entry; a missing node
            // gives null and reading InnerText throws.
            Console.WriteLine("AUTHOR: " + root.SelectSingleNode("/entry/article/id").InnerText);
            Console.WriteLine("TITLE: " + root.SelectSingleNode("/entry/article/title").InnerText);
            Console.WriteLine("STATUS: Publish");
            Console.WriteLine("ALLOW COMMENTS: 1");
            Console.WriteLine("CONVERT BREAKS: 1");
            Console.WriteLine("ALLOW PINGS: 0");
            Console.WriteLine("PRIMARY CATEGORY: ");
            Console.WriteLine("CATEGORY: 移行項目");
            string CategoryNo = root.SelectSingleNode("/entry/article/category").InnerText;
            // For example, "3+7" with catData mapping 3 to Travel and 7 to Food gives "TAGS:
            // Travel,Food"; an empty category element gives an empty tag line.
            string CategoryNameList = getCategoryName(CategoryNo);
            Console.WriteLine("TAGS: " + CategoryNameList);
            string dateTime = root.SelectSingleNode("/entry/article/date").InnerText;
            // Assumes a date of at least 16 characters laid out as year-month-day time. For
            // example, "2010-03-15 09:30" becomes "03/15/2010 09:30:00". A shorter value throws.
            Console.WriteLine("DATE: " + dateTime.Substring(5, 2) + "/" + dateTime.Substring(8, 2) + "/" + dateTime.Substring(0, 4) + " " + dateTime.Substring(11, 5) + ":00");
            Console.WriteLine("-----");
            Console.WriteLine("BODY:");
            Console.WriteLine(root.SelectSingleNode("/entry/article/content").InnerText);
            Console.WriteLine("-----");
            Console.WriteLine("EXTENDED BODY:\n-----\nKEYWORDS:\n\n-----\n--------");

            return true;
        }

        /// <summary>
        /// カテゴリ CategoryNoの使用リングブックからのカテゴリ名称へ変換
        /// </summary>
        /// <param name="CategoryNo">カテゴリNo.</param>
        /// <returns>カテゴリ名</returns>
        public string getCategoryName(string CategoryNo)
        {
            string categoryName = string.Empty;

            if (CategoryNo.Equals(string.Empty))
            {
                return categoryName;
            }
            string catNoWork = CategoryNo;
            int separaterLoc = 0;
            // Each pass looks up the text before the next '+' and keeps the rest. When no '+'
            // remains, the rest is looked up and IndexOf's -1 ends the loop. An unknown key throws
            // KeyNotFoundException.
            while (separaterLoc >= 0)
            {
                separaterLoc = catNoWork.IndexOf("+");
                if (separaterLoc.Equals(-1))
                {
                    categoryName = categoryName + catData[catNoWork] + ",";
                }
                else
                {
                    categoryName = categoryName + catData[catNoWork.Substring(0, separaterLoc)] + ",";
                    catNoWork = catNoWork.Substring(separaterLoc + 1);
                }
            }
            // Drops the comma added after the last name. categoryName is never empty here, because
            // at least one lookup has appended a comma.
            if (categoryName.Substring(categoryName.Length - 1, 1).Equals(","))
            {
                categoryName = categoryName.Substring(0, categoryName.Length - 1);
            }
            return categoryName;
        }

    }
}
