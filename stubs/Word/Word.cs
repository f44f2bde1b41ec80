/*
 * Stand-in for the Word automation library: Word, the host program, can't be had here.
 * Only what the report generation calls. A document is its word/document.xml text (offsets of a
 * Range are offsets into that XML); Find/Replace replaces plain text there, a picture is put in as
 * its file name, and headers, footers, fields and formatting are ignored.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Every edit goes through one Selection, which the Application creates and shares with
    /// ActiveWindow, Find and InlineShapes: Open reads the XML part and puts the selection at
    /// offset 0, Find moves it to a match, and AddPicture overwrites it; Save writes the edited XML
    /// back into the zip.
    /// </summary>
    public enum WdReplace { wdReplaceOne, wdReplaceAll }
    public enum WdFindWrap { wdFindContinue }
    public enum WdCollapseDirection { wdCollapseEnd }
    public enum WdHeaderFooterIndex { wdHeaderFooterPrimary }
    public enum WdFieldType { wdFieldNumPages, wdFieldPage, wdFieldDate, wdFieldTime }
    public enum WdParagraphAlignment { wdAlignParagraphCenter, wdAlignParagraphRight }

    public class Application
    {
        public Selection Selection { get; } = new Selection();
        public Window ActiveWindow { get; }
        public Documents Documents { get; }

        public Application()
        {
            ActiveWindow = new Window(Selection);
            Documents = new Documents(this);
        }

        /// <summary>
        /// Empty in this stub, so nothing is closed, unlike Word's Quit, which ends the
        /// application.
        /// </summary>
        public void Quit(ref object saveChanges, ref object format, ref object route) { }
    }

    public class Window
    {
        public Selection Selection { get; }
        internal Window(Selection selection) { Selection = selection; }
    }

    public class Documents
    {
        private readonly Application app;
        internal Documents(Application app) { this.app = app; }

        public Document Open(string fileName)
        {
            Document doc = new Document(app, fileName);
            doc.Activate();
            return doc;
        }
    }

    public class Document
    {
        private const string Part = "word/document.xml";
        private readonly string path;
        internal readonly Application App;
        internal string Xml = "";
        public Section[] Sections { get; }

        // a text outside the file (header or footer): edits to it are never saved
        internal Document() { }

        internal Document(Application app, string path)
        {
            App = app;
            this.path = path;
            Sections = new[] { new Section() };
            using (ZipArchive zip = ZipFile.OpenRead(path))
            using (StreamReader r = new StreamReader(zip.GetEntry(Part).Open()))
            {
                Xml = r.ReadToEnd();
            }
        }

        public void Activate() { App.Selection.Range = new Range(this, 0, 0); }

        public Range Range(int start, int end) { return new Range(this, start, end); }

        public void Save()
        {
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Update))
            {
                zip.GetEntry(Part).Delete();
                using (StreamWriter w = new StreamWriter(zip.CreateEntry(Part).Open()))
                {
                    w.Write(Xml);
                }
            }
        }

        /// <summary>
        /// Drops the text without saving, whatever saveChanges holds; in Word that argument decides
        /// whether changes are saved.
        /// </summary>
        public void Close(ref object saveChanges, ref object format, ref object route) { Xml = ""; }
    }

    public class Section
    {
        public HeadersFooters Headers { get; } = new HeadersFooters();
        public HeadersFooters Footers { get; } = new HeadersFooters();
    }

    public class HeadersFooters
    {
        private readonly HeaderFooter primary = new HeaderFooter();
        public HeaderFooter this[WdHeaderFooterIndex index] { get { return primary; } }
    }

    public class HeaderFooter
    {
        public Range Range { get; } = new Range(new Document(), 0, 0);
    }

    public class Range
    {
        internal readonly Document Doc;
        public int Start { get; private set; }
        public int End { get; private set; }
        public Fields Fields { get; } = new Fields();
        public Paragraphs Paragraphs { get; }
        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();

        internal Range(Document doc, int start, int end)
        {
            Doc = doc;
            Start = start;
            End = end;
            Paragraphs = new Paragraphs(this);
        }

        public string Text
        {
            get { return Doc.Xml.Substring(Start, End - Start); }
            set
            {
                string xml = SecurityElement.Escape(value ?? "");
                Doc.Xml = Doc.Xml.Substring(0, Start) + xml + Doc.Xml.Substring(End);
                End = Start + xml.Length;
            }
        }

        public void Collapse(WdCollapseDirection direction) { Start = End; }

        public void Select() { Doc.App.Selection.Range = this; }
    }

    public class Fields
    {
        public void Add(Range range, WdFieldType type) { }
    }

    public class Paragraphs
    {
        private readonly Range range;
        internal Paragraphs(Range range) { this.range = range; }

        public Paragraph Add() { return new Paragraph(new Range(range.Doc, range.End, range.End)); }
    }

    public class Paragraph
    {
        public Range Range { get; }
        internal Paragraph(Range range) { Range = range; }
    }

    public class ParagraphFormat
    {
        public WdParagraphAlignment Alignment { get; set; }
    }

    public class Selection
    {
        public Range Range { get; internal set; }
        public Find Find { get; }
        public InlineShapes InlineShapes { get; }

        internal Selection()
        {
            Find = new Find(this);
            InlineShapes = new InlineShapes(this);
        }
    }

    public class InlineShapes
    {
        private readonly Selection selection;
        internal InlineShapes(Selection selection) { this.selection = selection; }

        public void AddPicture(string fileName, bool linkToFile, bool saveWithDocument)
        {
            selection.Range.Text = fileName;
        }
    }

    public class Replacement
    {
        public string Text { get; set; }
        public void ClearFormatting() { }
    }

    public class Find
    {
        private readonly Selection selection;
        public string Text { get; set; }
        public bool Forward { get; set; }
        public WdFindWrap Wrap { get; set; }
        public Replacement Replacement { get; } = new Replacement();

        internal Find(Selection selection) { this.selection = selection; }

        public void ClearFormatting() { }

        public bool Execute(ref object findText, ref object a, ref object b, ref object c, ref object d,
            ref object e, ref object f, ref object g, ref object h, ref object i, ref object replace,
            ref object j, ref object k, ref object l, ref object m)
        {
            // Every argument but findText and replace is ignored here, so options such as match
            // case or whole word have no effect, unlike in Word.
            return Execute(findText, replace);
        }

        // without a Replace it selects the match; from the selection on, then from the top
        public bool Execute(object FindText = null, object Replace = null)
        {
            Document doc = selection.Range.Doc;
            string find = SecurityElement.Escape(FindText as string ?? Text);
            if (Replace is WdReplace all && all == WdReplace.wdReplaceAll)
            {
                bool found = doc.Xml.Contains(find);
                doc.Xml = doc.Xml.Replace(find, SecurityElement.Escape(Replacement.Text ?? ""));
                return found;
            }
            // Matching is on the escaped XML, so text that Word shows unbroken but stores split
            // across runs is not found here, unlike in Word.
            int at = doc.Xml.IndexOf(find, Math.Min(selection.Range.Start, doc.Xml.Length), StringComparison.Ordinal);
            if (at < 0)
            {
                at = doc.Xml.IndexOf(find, StringComparison.Ordinal);
            }
            if (at < 0)
            {
                return false;
            }
            Range match = new Range(doc, at, at + find.Length);
            if (Replace is WdReplace)
            {
                match.Text = Replacement.Text;
            }
            match.Select();
            return true;
        }
    }
}
