// Microsoft.VisualBasic.FileIO.TextFieldParser の代役 (スタブ)。
// Debian の Mono には Microsoft.VisualBasic.dll がなく、NuGet の Microsoft.VisualBasic にも FileIO がないため、
// CsvDataOperation.LoadCsvFile が呼ぶメンバーだけを持ち、解析は CsvHelper の CsvParser に任せる。
using CsvHelper;
using CsvHelper.Configuration;
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Microsoft.VisualBasic.FileIO
{
    public class TextFieldParser : IDisposable
    {
        private readonly StreamReader reader;
        private string delimiter = ",";
        private CsvParser parser;

        /// <summary>
        /// 読み取り済みで、まだ返していない行
        /// </summary>
        private string[] nextFields;

        public TextFieldParser(string path, Encoding defaultEncoding)
        {
            reader = new StreamReader(path, defaultEncoding);
        }

        public string[] CommentTokens { get; set; } = new string[0];

        public bool HasFieldsEnclosedInQuotes { get; set; } = true;

        public bool EndOfData => PeekFields() == null;

        /// <summary>
        /// Only the first delimiter counts, unlike the Visual Basic class, which splits on every
        /// one given.
        /// </summary>
        public void SetDelimiters(params string[] delimiters) => delimiter = delimiters[0];

        public string[] ReadFields()
        {
            string[] fields = PeekFields();
            nextFields = null;
            return fields;
        }

        private string[] PeekFields()
        {
            if (parser == null)
            {
                // Only the first character of the first comment token is used, unlike the Visual
                // Basic class.
                parser = new CsvParser(reader, new CsvConfiguration(CultureInfo.InvariantCulture)
                {
                    Delimiter = delimiter,
                    AllowComments = CommentTokens.Length > 0,
                    Comment = CommentTokens.Length > 0 ? CommentTokens[0][0] : '#',
                    Mode = HasFieldsEnclosedInQuotes ? CsvMode.RFC4180 : CsvMode.NoEscape
                });
            }
            if (nextFields == null && parser.Read())
            {
                nextFields = parser.Record;
            }
            return nextFields;
        }

        public void Dispose()
        {
            parser?.Dispose();
            reader.Dispose();
        }
    }
}
