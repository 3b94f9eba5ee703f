/*
 * Writes and reads Shift-JIS text files and builds CSV rows. SaveCsvFile writes each string as one
 * line ending in CRLF, appending to the file or overwriting it. LoadCsvFile first reads only the
 * first line, to see whether fields are quoted. It then parses the whole file with TextFieldParser
 * into one string array per row. CreateCsvField quotes every field, so rows it builds load back
 * with quote handling on.
 */
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace EldaZa.RALNOVEX.CS
{
    class CsvDataOperation
    {
        // ファイル保存
        public bool SaveCsvFile(IReadOnlyList<string> datas, string fileName, bool append)
        {
            //使用するエンコーディングを取得
            Encoding enc = Encoding.GetEncoding("Shift-JIS");

            using (StreamWriter writer = new StreamWriter(fileName, append, enc))
            {
                //データを1行ずつShift-JIS 形式で書き込む。
                try
                {
                    foreach (string data in datas)
                    {
                        // Lines are joined as given, with no CSV escaping; callers pass rows
                        // already built, for example by CreateCsvField.
                        writer.Write(data + "\r\n");
                    }
                }
                catch (FileNotFoundException)
                {
                    // On a caught error the user sees a message box and false is returned; true
                    // means every line was written.
                    MessageBox.Show("ファイルが存在しません。");
                    return false;
                }
                catch (DirectoryNotFoundException)
                {
                    MessageBox.Show("指定のフォルダが存在しません。");
                    return false;
                }

            }
            return true;
        }

        //ファイル読み込み(Csv形式のみ)
        public List<string[]> LoadCsvFile(string fileName)
        {
            List<string[]> contents = new List<string[]>();

            bool quotes = false;
            using (StreamReader reader = new StreamReader(fileName, Encoding.GetEncoding("Shift_JIS")))
            {
                try
                {
                    string line = reader.ReadLine();

                    // An empty or blank first line returns null, not an empty list, so callers
                    // must check for both.
                    if (String.IsNullOrEmpty(line))
                    {
                        return null;
                    }

                    // The whole file is parsed with quotes on or off according to this one
                    // character.
                    if (line[0] == '"') quotes = true;

                }
                catch (FileNotFoundException)
                {
                    MessageBox.Show("ファイルが存在しません。");
                    return contents;
                }
                catch (DirectoryNotFoundException)
                {
                    MessageBox.Show("指定のフォルダが存在しません。");
                    return contents;
                }
            }

            using (TextFieldParser parser = new TextFieldParser(fileName, Encoding.GetEncoding("Shift_JIS")))
            {
                parser.SetDelimiters(",");

                // Lines beginning with # are skipped as comments.
                parser.CommentTokens = new string[] { "#" };
                parser.HasFieldsEnclosedInQuotes = quotes;

                while (parser.EndOfData == false)
                {
                    string[] row = parser.ReadFields();
                    contents.Add(row);

                }
            }
            return contents;
        }

        public string CreateCsvField(string[] datas)
        {
            string content = "";
            // Every field is quoted and commas go only between fields; ["a","b\"c"] gives
            // "a","b""c".
            for (int i = 0; i < datas.Length; i++)
            {
                if (i < datas.Length - 1)
                {
                    content += EncloseDoubleQuotes(datas[i]) + ",";
                }
                else
                {
                    content += EncloseDoubleQuotes(datas[i]);
                }
            }

            return content;
        }

        private static string EncloseDoubleQuotes(string field)
        {
            // Inner quotes are doubled so that a parser with quote handling on reads them back as
            // one quote.
            if (field.IndexOf('"') > -1)
            {
                field = field.Replace("\"", "\"\"");
            }

            return "\"" + field + "\"";
        }
    }
}
