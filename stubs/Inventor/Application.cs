// Stand-in for the Inventor application (see ../../README.md). CreateObject("Inventor.Application")
// creates it by its ProgId; it keeps the open documents and renders nothing.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Inventor
{
    [ProgId("Inventor.Application")]
    public class Application
    {
        public Application()
        {
            FileLocations = new FileLocations { Workspace = System.Environment.CurrentDirectory, TemplatesPath = System.Environment.CurrentDirectory };
            Documents = new Documents(this);
        }

        public bool Visible { get; set; }
        public bool Ready { get { return true; } }
        public bool SilentOperation { get; set; }
        public int Width { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int MainFrameHWND { get; set; }
        public FileLocations FileLocations { get; private set; }
        public View ActiveView { get; } = new View();
        public Documents Documents { get; private set; }
        public TransientGeometry TransientGeometry { get; } = new TransientGeometry();
        public TransientObjects TransientObjects { get; } = new TransientObjects();

        /// <summary>The newest open document that was added or opened visible, else null.</summary>
        public Document ActiveDocument { get { return Documents.open.LastOrDefault(d => d.visible); } }

        public void Quit() { Documents.CloseAll(true); }
    }

    public class FileLocations
    {
        public string Workspace { get; set; }
        public string TemplatesPath { get; set; }
    }

    public class View
    {
        public void Fit(bool transition) { }
        public void Update() { }
    }

    public class ControlDefinition { }

    public enum DocumentTypeEnum { kPartDocumentObject = 12290, kAssemblyDocumentObject = 12291 }

    public class Documents
    {
        private readonly Application app;
        internal readonly List<Document> open = new List<Document>();
        internal Documents(Application app) { this.app = app; }

        /// <summary>A new empty document; the template is not read.</summary>
        public Document Add(DocumentTypeEnum type, string template, bool visible)
        {
            Document d = type == DocumentTypeEnum.kAssemblyDocumentObject ? (Document)new AssemblyDocument(app) : new PartDocument(app);
            d.visible = visible;
            open.Add(d);
            return d;
        }

        /// <summary>Reads a part file; a file that is already open gives that same document.</summary>
        public Document Open(string file, bool visible)
        {
            Document d = open.Find(x => string.Equals(x.FullFileName, file, System.StringComparison.OrdinalIgnoreCase));
            if (d != null)
                return d;
            d = PartDocument.Read(app, file);
            d.visible = visible;
            open.Add(d);
            return d;
        }

        public void CloseAll(bool skipSave) { open.Clear(); }
    }
}
