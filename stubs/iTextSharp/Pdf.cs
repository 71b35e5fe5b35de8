// Replacement for the iTextSharp assembly (namespace iTextSharp.text.pdf), which can't be had here:
// only the members PDFCompressor calls. Reading, changing and writing the file is handed on to PDFsharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;
using Sharp = PdfSharp.Pdf;

namespace iTextSharp.text.pdf
{
    /// <summary>A PDF value; wraps the PDFsharp item that holds it.</summary>
    public class PdfObject
    {
        internal Sharp.PdfItem Item;

        internal PdfObject(Sharp.PdfItem item)
        {
            Item = item;
        }

        public virtual bool IsIndirect()
        {
            return false;
        }

        /// <summary>The value as PDF writes it, e.g. /DCTDecode or [/FlateDecode].</summary>
        public override string ToString()
        {
            var array = Item as Sharp.PdfArray;
            if (array != null)
                return "[" + string.Join(" ", array.Elements.Select(e => Wrap(e).ToString())) + "]";
            return Item.ToString();
        }

        internal static PdfObject Wrap(Sharp.PdfItem item)
        {
            if (item == null)
                return null;
            if (item is PdfReference)
                return new PdfIndirectReference((PdfReference)item);
            if (item is Sharp.PdfName)
                return PdfName.Get(((Sharp.PdfName)item).Value.TrimStart('/'));
            var dictionary = item as Sharp.PdfDictionary;
            if (dictionary != null)
                return dictionary.Stream != null ? new PRStream(dictionary) : new PdfDictionary(dictionary);
            return new PdfObject(item);
        }
    }

    /// <summary>A name; there is one instance per name, so names compare by reference too.</summary>
    public class PdfName : PdfObject
    {
        private static readonly Dictionary<string, PdfName> Names = new Dictionary<string, PdfName>();

        public static readonly PdfName FILTER = Get("Filter");
        public static readonly PdfName DECODEPARMS = Get("DecodeParms");
        public static readonly PdfName DCTDECODE = Get("DCTDecode");
        public static readonly PdfName FLATEDECODE = Get("FlateDecode");
        public static readonly PdfName CCITTFAXDECODE = Get("CCITTFaxDecode");
        public static readonly PdfName SMASK = Get("SMask");
        public static readonly PdfName RESOURCES = Get("Resources");
        public static readonly PdfName XOBJECT = Get("XObject");
        public static readonly PdfName SUBTYPE = Get("Subtype");
        public static readonly PdfName IMAGE = Get("Image");
        public static readonly PdfName FORM = Get("Form");
        public static readonly PdfName DECODE = Get("Decode");
        public static readonly PdfName TYPE = Get("Type");
        public static readonly PdfName WIDTH = Get("Width");
        public static readonly PdfName HEIGHT = Get("Height");
        public static readonly PdfName COLORSPACE = Get("ColorSpace");
        public static readonly PdfName BITSPERCOMPONENT = Get("BitsPerComponent");
        public static readonly PdfName LENGTH = Get("Length");

        private PdfName(string name) : base(new Sharp.PdfName("/" + name))
        {
        }

        internal string Key
        {
            get { return Item.ToString(); }
        }

        internal static PdfName Get(string name)
        {
            lock (Names)
            {
                PdfName pdfName;
                if (!Names.TryGetValue(name, out pdfName))
                {
                    pdfName = new PdfName(name);
                    Names.Add(name, pdfName);
                }
                return pdfName;
            }
        }
    }

    public class PdfIndirectReference : PdfObject
    {
        internal PdfIndirectReference(PdfReference reference) : base(reference)
        {
        }

        public override bool IsIndirect()
        {
            return true;
        }

        internal PdfObject Resolve()
        {
            return Wrap(((PdfReference)Item).Value);
        }
    }

    public class PdfDictionary : PdfObject
    {
        internal PdfDictionary(Sharp.PdfDictionary dictionary) : base(dictionary)
        {
        }

        internal Sharp.PdfDictionary Dictionary
        {
            get { return (Sharp.PdfDictionary)Item; }
        }

        public ICollection<PdfName> Keys
        {
            get { return Dictionary.Elements.Keys.Select(k => PdfName.Get(k.TrimStart('/'))).ToList(); }
        }

        public PdfObject Get(PdfName key)
        {
            return Wrap(Dictionary.Elements[key.Key]);
        }

        public PdfStream GetAsStream(PdfName key)
        {
            return PdfReader.GetPdfObject(Get(key)) as PdfStream;
        }

        public void Put(PdfName key, PdfObject value)
        {
            Dictionary.Elements[key.Key] = value.Item;
        }

        public bool Contains(PdfName key)
        {
            return Dictionary.Elements.ContainsKey(key.Key);
        }

        internal void Remove(PdfName key)
        {
            Dictionary.Elements.Remove(key.Key);
        }
    }

    public class PdfStream : PdfDictionary
    {
        public const int BEST_COMPRESSION = 9;

        internal PdfStream(Sharp.PdfDictionary dictionary) : base(dictionary)
        {
        }

        internal byte[] Bytes
        {
            get { return Dictionary.Stream.Value; }
            set { Dictionary.Stream.Value = value; }
        }

        /// <summary>Writes the data as it will be stored.</summary>
        public void WriteContent(Stream os)
        {
            os.Write(Bytes, 0, Bytes.Length);
        }

        /// <summary>Deflates data that has no filter yet.</summary>
        public void FlateCompress(int compressionLevel)
        {
            // Here, any stream that already has a filter is left as it is. iTextSharp's
            // FlateCompress skips only streams that are already flate-encoded. For other filtered
            // streams, it deflates the data again and puts /FlateDecode ahead of the existing
            // filters.
            if (Contains(PdfName.FILTER))
                return;
            Bytes = Deflate(Bytes, compressionLevel);
            Put(PdfName.FILTER, PdfName.FLATEDECODE);
        }

        /// <summary>zlib data (header, deflate, Adler-32), as FlateDecode reads it.</summary>
        internal static byte[] Deflate(byte[] data, int level)
        {
            using (var output = new MemoryStream())
            {
                output.WriteByte(0x78);
                output.WriteByte(level >= 7 ? (byte)0xDA : (byte)0x9C);
                // Levels 0 and 1 both map to Fastest, and 2 to 9 map to Optimal, so level 0 still
                // compresses here. iTextSharp hands the 0 to 9 level to zlib, where 0 stores the
                // data uncompressed.
                using (var deflate = new DeflateStream(output, level <= 1 ? CompressionLevel.Fastest : CompressionLevel.Optimal, true))
                    deflate.Write(data, 0, data.Length);
                uint a = 1, b = 0;
                foreach (byte d in data)
                {
                    a = (a + d) % 65521;
                    b = (b + a) % 65521;
                }
                uint adler = (b << 16) | a;
                output.Write(new[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler }, 0, 4);
                return output.ToArray();
            }
        }
    }

    /// <summary>A stream read from a file.</summary>
    public class PRStream : PdfStream
    {
        internal PRStream(Sharp.PdfDictionary dictionary) : base(dictionary)
        {
        }

        /// <summary>Stores new data; without compress it is taken as it is, and the old filter goes.</summary>
        public void SetData(byte[] data, bool compress, int compressionLevel)
        {
            Remove(PdfName.FILTER);
            Remove(PdfName.DECODEPARMS);
            Bytes = data;
            if (compress)
                FlateCompress(compressionLevel);
        }
    }

    /// <summary>An image XObject stream made from an Image.</summary>
    public class PdfImage : PdfStream
    {
        /// <summary>
        /// The name argument is not used here. iTextSharp's PdfImage keeps it as the image's name.
        /// </summary>
        public PdfImage(Image image, string name, PdfIndirectReference maskRef) : base(new Sharp.PdfDictionary())
        {
            Dictionary.CreateStream(image.Data);
            Dictionary.Elements["/Type"] = PdfName.XOBJECT.Item;
            Dictionary.Elements["/Subtype"] = PdfName.IMAGE.Item;
            Dictionary.Elements["/Width"] = new Sharp.PdfInteger(image.Width);
            Dictionary.Elements["/Height"] = new Sharp.PdfInteger(image.Height);
            Dictionary.Elements["/ColorSpace"] = new Sharp.PdfName(image.ColorSpace);
            Dictionary.Elements["/BitsPerComponent"] = new Sharp.PdfInteger(image.BitsPerComponent);
            if (maskRef != null)
                Put(PdfName.SMASK, maskRef);
            if (image.IsJpeg)
                Put(PdfName.FILTER, PdfName.DCTDECODE);
            else
                FlateCompress(image.CompressionLevel);
        }
    }

    public class PdfReader
    {
        internal readonly Sharp.PdfDocument Document;
        internal readonly byte[] FileBytes;

        public PdfReader(string filename) : this(File.ReadAllBytes(filename))
        {
        }

        /// <summary>Reads the stream whole, so the caller may close it at once.</summary>
        public PdfReader(Stream stream) : this(ReadAll(stream))
        {
        }

        private PdfReader(byte[] bytes)
        {
            FileBytes = bytes;
            Document = PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(bytes), PdfDocumentOpenMode.Modify);
        }

        private static byte[] ReadAll(Stream stream)
        {
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }

        public int NumberOfPages
        {
            get { return Document.PageCount; }
        }

        /// <summary>'4' for PDF 1.4.</summary>
        public char PdfVersion
        {
            get { return (char)('0' + Document.Version % 10); }
        }

        public PdfDictionary GetPageN(int pageNum)
        {
            return new PdfDictionary(Document.Pages[pageNum - 1]);
        }

        /// <summary>The page's content streams, decoded and joined.</summary>
        public byte[] GetPageContent(int pageNum)
        {
            var content = new MemoryStream();
            foreach (var item in Document.Pages[pageNum - 1].Contents.Elements)
            {
                var stream = (Sharp.PdfDictionary)(item is PdfReference ? ((PdfReference)item).Value : item);
                byte[] bytes = stream.Stream.UnfilteredValue;
                content.Write(bytes, 0, bytes.Length);
                content.WriteByte((byte)'\n');
            }
            return content.ToArray();
        }

        public void SetPageContent(int pageNum, byte[] content)
        {
            var contents = Document.Pages[pageNum - 1].Contents;
            contents.Elements.Clear();
            var single = contents.AppendContent();
            // The new content is stored here without a filter. iTextSharp's SetPageContent
            // deflates it at the default compression level.
            if (single.Stream == null)
                single.CreateStream(content);
            else
                single.Stream.Value = content;
        }

        /// <summary>Drops the objects that nothing reaches from the catalog or the document info.</summary>
        public int RemoveUnusedObjects()
        {
            var reached = new HashSet<Sharp.PdfObject>(Document.Internals.GetClosure(Document.Internals.Catalog));
            reached.UnionWith(Document.Internals.GetClosure(Document.Info));
            var unused = Document.Internals.GetAllObjects().Where(o => !reached.Contains(o)).ToList();
            foreach (var obj in unused)
                Document.Internals.RemoveObject(obj);
            return unused.Count;
        }

        /// <summary>
        /// This does nothing here, since the whole file is already held in memory. iTextSharp's
        /// Close releases the file or stream the reader reads from.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>Resolves an indirect object and passes a direct one through.</summary>
        public static PdfObject GetPdfObject(PdfObject obj)
        {
            var reference = obj as PdfIndirectReference;
            return reference != null ? reference.Resolve() : obj;
        }

        /// <summary>The bytes as stored, still filtered.</summary>
        public static byte[] GetStreamBytesRaw(PRStream stream)
        {
            return stream.Bytes;
        }

        public static byte[] FlateDecode(byte[] input)
        {
            return new PdfSharp.Pdf.Filters.FlateDecode().Decode(input, (PdfSharp.Pdf.Filters.FilterParms)null);
        }

        /// <summary>Undoes the PNG or TIFF predictor the parms name; without parms the data stays.</summary>
        public static byte[] DecodePredictor(byte[] input, PdfObject decodeParms)
        {
            var parms = Parms(decodeParms);
            if (parms == null)
                return input;
            int predictor = Integer(parms, "/Predictor", 1);
            if (predictor < 2)
                return input;
            int colors = Integer(parms, "/Colors", 1);
            int bpc = Integer(parms, "/BitsPerComponent", 8);
            int bytesPerPixel = Math.Max(1, colors * bpc / 8);
            int rowLength = (Integer(parms, "/Columns", 1) * colors * bpc + 7) / 8;
            var output = new MemoryStream();
            if (predictor == 2)
            {
                for (int start = 0; start + rowLength <= input.Length; start += rowLength)
                {
                    var row = new byte[rowLength];
                    Array.Copy(input, start, row, 0, rowLength);
                    for (int i = bytesPerPixel; i < rowLength; i++)
                        row[i] += row[i - bytesPerPixel];
                    output.Write(row, 0, rowLength);
                }
                return output.ToArray();
            }
            var previous = new byte[rowLength];
            for (int start = 0; start + rowLength < input.Length; start += rowLength + 1)
            {
                int filter = input[start];
                var row = new byte[rowLength];
                Array.Copy(input, start + 1, row, 0, rowLength);
                for (int i = 0; i < rowLength; i++)
                {
                    int left = i >= bytesPerPixel ? row[i - bytesPerPixel] : 0;
                    int up = previous[i];
                    int upLeft = i >= bytesPerPixel ? previous[i - bytesPerPixel] : 0;
                    // Here, a filter byte above 4 leaves the row unchanged. iTextSharp throws for
                    // an unknown PNG filter type.
                    switch (filter)
                    {
                        case 1: row[i] += (byte)left; break;
                        case 2: row[i] += (byte)up; break;
                        case 3: row[i] += (byte)((left + up) / 2); break;
                        case 4:
                            int p = left + up - upLeft;
                            int pa = Math.Abs(p - left), pb = Math.Abs(p - up), pc = Math.Abs(p - upLeft);
                            row[i] += (byte)(pa <= pb && pa <= pc ? left : pb <= pc ? up : upLeft);
                            break;
                    }
                }
                output.Write(row, 0, rowLength);
                previous = row;
            }
            return output.ToArray();
        }

        /// <summary>The parms dictionary, also when an array holds it for a single filter.</summary>
        internal static PdfDictionary Parms(PdfObject decodeParms)
        {
            decodeParms = decodeParms == null ? null : GetPdfObject(decodeParms);
            var array = decodeParms == null ? null : decodeParms.Item as Sharp.PdfArray;
            if (array != null)
                decodeParms = array.Elements.Count == 0 ? null : GetPdfObject(PdfObject.Wrap(array.Elements[0]));
            return decodeParms as PdfDictionary;
        }

        internal static int Integer(PdfDictionary dictionary, string key, int defaultValue)
        {
            var item = dictionary.Dictionary.Elements[key];
            if (item is PdfReference)
                item = ((PdfReference)item).Value;
            return item is Sharp.PdfInteger ? ((Sharp.PdfInteger)item).Value : defaultValue;
        }
    }

    public class PdfWriter
    {
        /// <summary>0 (none) to 9 (best).</summary>
        public int CompressionLevel { get; set; }
    }

    /// <summary>Writes the reader's document, with all changes made to it, to the output stream.</summary>
    public class PdfStamper : IDisposable
    {
        private readonly PdfReader _reader;
        private Stream _output;

        public PdfStamper(PdfReader reader, Stream os)
        {
            _reader = reader;
            _output = os;
            Writer = new PdfWriter { CompressionLevel = 6 };
        }

        public PdfStamper(PdfReader reader, Stream os, char pdfVersion) : this(reader, os)
        {
            reader.Document.Version = 10 + (pdfVersion - '0');
        }

        public PdfWriter Writer { get; private set; }

        /// <summary>Compresses every stream that has no filter yet, and the content streams on saving.</summary>
        public void SetFullCompression()
        {
            // iTextSharp's SetFullCompression asks for compressed object and cross-reference
            // streams and raises the version to at least 1.5. Here the version stays as it is, and
            // the unfiltered streams are deflated at once instead.
            var document = _reader.Document;
            document.Options.CompressContentStreams = true;
            document.Options.FlateEncodeMode = Writer.CompressionLevel >= 9 ? Sharp.PdfFlateEncodeMode.BestCompression
                : Writer.CompressionLevel <= 1 ? Sharp.PdfFlateEncodeMode.BestSpeed : Sharp.PdfFlateEncodeMode.Default;
            document.Options.Layout = PdfWriterLayout.Compact;
            foreach (var dictionary in document.Internals.GetAllObjects().OfType<Sharp.PdfDictionary>())
            {
                if (dictionary.Stream != null && Writer.CompressionLevel > 0)
                    new PdfStream(dictionary).FlateCompress(Writer.CompressionLevel);
            }
        }

        public void Close()
        {
            if (_output == null)
                return;
            _reader.Document.Save(_output, false);
            _output.Close();
            _output = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
