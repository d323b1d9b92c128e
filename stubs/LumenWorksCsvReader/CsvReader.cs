// Replacement for the outside library LumenWorks.Framework.IO.Csv (Sebastien Lorion's CsvReader,
// in the variant with QuoteHandlingMethod that this product was built against), which no package
// here provides. It holds only the members the product calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>
    /// Always: a quote closes a quoted field wherever it stands. OnlyValueQuotes: inside a quoted
    /// field a quote closes it only before a delimiter or the end of the line, elsewhere it is text.
    /// </summary>
    public enum QuoteHandlingMethod
    {
        Always,
        OnlyValueQuotes
    }

    public enum MissingFieldAction
    {
        ParseError,
        ReplaceByEmpty,
        ReplaceByNull
    }

    /// <summary>
    /// Forward-only reader of delimited records. Empty lines and lines starting with the comment
    /// character are skipped; the first record gives the field count (and the headers).
    /// </summary>
    public class CsvReader : IDisposable
    {
        private TextReader _reader;
        private bool _hasHeaders;
        private char _delimiter, _quote, _escape, _comment;
        private bool _trimSpaces;
        private QuoteHandlingMethod _quoteHandling;
        private bool _initialized;
        private string[] _headers;
        private int _fieldCount;
        private List<string> _pending;
        private string[] _record;
        private long _index = -1;
        private bool _eof;

        public CsvReader(TextReader reader, bool hasHeaders, char delimiter)
            : this(reader, hasHeaders, delimiter, '"', QuoteHandlingMethod.Always, '"', '#', true)
        {
        }

        public CsvReader(TextReader reader, bool hasHeaders, char delimiter, char quote, QuoteHandlingMethod quoteHandling, char escape, char comment, bool trimSpaces)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            _reader = reader;
            _hasHeaders = hasHeaders;
            _delimiter = delimiter;
            _quote = quote;
            _quoteHandling = quoteHandling;
            _escape = escape;
            _comment = comment;
            _trimSpaces = trimSpaces;
            MissingFieldAction = MissingFieldAction.ParseError;
        }

        public MissingFieldAction MissingFieldAction { get; set; }
        public bool HasHeaders { get { return _hasHeaders; } }
        public QuoteHandlingMethod QuoteHandling { get { return _quoteHandling; } }
        public long CurrentRecordIndex { get { return _index; } }
        public bool EndOfStream { get { init(); return _eof && _pending == null; } }
        public int FieldCount { get { init(); return _fieldCount; } }

        public string[] GetFieldHeaders()
        {
            init();
            return _headers != null ? (string[])_headers.Clone() : new string[0];
        }

        public bool ReadNextRecord()
        {
            init();
            List<string> fields = _pending ?? readRecord();
            _pending = null;
            if (fields == null) return false;
            if (fields.Count > _fieldCount)
                throw new InvalidDataException("The CSV appears to be corrupt near record " + (_index + 1) + ": " + fields.Count + " fields, expected " + _fieldCount + ".");
            while (fields.Count < _fieldCount)
            {
                if (MissingFieldAction == MissingFieldAction.ParseError)
                    throw new InvalidDataException("The CSV appears to be corrupt near record " + (_index + 1) + ": field " + fields.Count + " is missing.");
                fields.Add(MissingFieldAction == MissingFieldAction.ReplaceByEmpty ? string.Empty : null);
            }
            _record = fields.ToArray();
            _index++;
            return true;
        }

        public string this[int field]
        {
            get
            {
                if (_record == null) throw new InvalidOperationException("No current record.");
                return _record[field];
            }
        }

        public string this[string field]
        {
            get
            {
                if (_headers != null)
                    for (int i = 0; i < _headers.Length; i++)
                        if (string.Equals(_headers[i], field, StringComparison.OrdinalIgnoreCase)) return this[i];
                throw new ArgumentException("'" + field + "' field header not found.", "field");
            }
        }

        public void CopyCurrentRecordTo(string[] array)
        {
            if (_record == null) throw new InvalidOperationException("No current record.");
            Array.Copy(_record, array, Math.Min(_record.Length, array.Length));
        }

        public void Dispose()
        {
            if (_reader != null) _reader.Dispose();
            _reader = null;
        }

        private void init()
        {
            if (_initialized) return;
            _initialized = true;
            List<string> first = readRecord();
            if (first == null) return;
            _fieldCount = first.Count;
            if (_hasHeaders) _headers = first.ToArray();
            else _pending = first;
        }

        private List<string> readRecord()
        {
            while (!_eof)
            {
                int c = _reader.Peek();
                if (c == -1) { _eof = true; break; }
                if (c == '\r' || c == '\n') { readEol(); continue; }
                if (c == _comment) { _reader.ReadLine(); continue; }

                List<string> fields = new List<string>();
                while (true)
                {
                    bool endOfRecord;
                    fields.Add(readField(out endOfRecord));
                    if (endOfRecord) break;
                }
                if (_reader.Peek() == -1) _eof = true;
                return fields;
            }
            return null;
        }

        private void readEol()
        {
            if (_reader.Read() == '\r' && _reader.Peek() == '\n') _reader.Read();
        }

        private string readField(out bool endOfRecord)
        {
            StringBuilder sb = new StringBuilder();
            if (_trimSpaces)
                while (_reader.Peek() == ' ' || _reader.Peek() == '\t') _reader.Read();
            int quoted = -1;
            if (_reader.Peek() == _quote)
            {
                _reader.Read();
                while (true)
                {
                    int c = _reader.Read();
                    if (c == -1) break;
                    if (c == _escape && _reader.Peek() == _quote) { sb.Append(_quote); _reader.Read(); continue; }
                    if (c == _quote)
                    {
                        int n = _reader.Peek();
                        if (_quoteHandling == QuoteHandlingMethod.OnlyValueQuotes && n != -1 && n != _delimiter && n != '\r' && n != '\n' && n != ' ' && n != '\t')
                        {
                            sb.Append(_quote);
                            continue;
                        }
                        break;
                    }
                    sb.Append((char)c);
                }
                quoted = sb.Length;
            }
            while (true)
            {
                int c = _reader.Peek();
                if (c == -1) { endOfRecord = true; break; }
                if (c == '\r' || c == '\n') { readEol(); endOfRecord = true; break; }
                _reader.Read();
                if (c == _delimiter) { endOfRecord = false; break; }
                sb.Append((char)c);
            }
            string value = sb.ToString();
            if (!_trimSpaces) return value;
            return quoted < 0 ? value.Trim() : value.Substring(0, quoted) + value.Substring(quoted).Trim();
        }
    }
}
