// Stand-in for Inventor's documents, component definitions and occurrences (see ../../README.md).
// A part (*.ipt) is a small text file: box, point, axis, property and parameter lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Inventor
{
    public abstract class Document
    {
        internal bool visible;
        internal Document(Application app) { Parent = app; }

        public Application Parent { get; private set; }
        public string FullFileName { get; set; } = "";
        public PropertySets PropertySets { get; } = new PropertySets();

        public void Close(bool skipSave) { Parent.Documents.open.Remove(this); }
        /// <summary>
        /// Save writes these text lines to FullFileName, whereas Inventor's Save writes the
        /// document in its native format.
        /// </summary>
        public void Save() { File.WriteAllLines(FullFileName, Lines(null)); }
        /// <summary>
        /// Only the extension, such as stp, reaches Lines, as a format word, whereas Inventor's
        /// SaveAs translates into the format the extension names; saveCopyAs is ignored and
        /// FullFileName never changes here, while Inventor's SaveAs with false makes the document
        /// refer to the new file.
        /// </summary>
        public void SaveAs(string file, bool saveCopyAs) { File.WriteAllLines(file, Lines(Path.GetExtension(file).TrimStart('.'))); }

        internal abstract IEnumerable<string> Lines(string format);

        internal static string Num(double d) { return d.ToString("R", CultureInfo.InvariantCulture); }
    }

    public class AssemblyDocument : Document
    {
        internal AssemblyDocument(Application app) : base(app) { ComponentDefinition = new AssemblyComponentDefinition(app); }

        public AssemblyComponentDefinition ComponentDefinition { get; private set; }

        /// <summary>One line per occurrence: name, part file, suppressed flag, the first three matrix rows.</summary>
        internal override IEnumerable<string> Lines(string format)
        {
            return ComponentDefinition.Occurrences.Select(o => string.Join(" ", new[] { o.Name, o.Definition.Document.FullFileName, o.Suppressed.ToString() }
                .Concat(o.Transformation.m.Cast<double>().Take(12).Select(Num))));
        }
    }

    public class PartDocument : Document
    {
        internal PartDocument(Application app) : base(app) { ComponentDefinition = new PartComponentDefinition(this); }

        public PartComponentDefinition ComponentDefinition { get; private set; }

        /// <summary>
        /// Does nothing here, whereas Inventor's Update recomputes the part.
        /// </summary>
        public void Update() { }

        internal static PartDocument Read(Application app, string file)
        {
            PartDocument d = new PartDocument(app) { FullFileName = file };
            PartComponentDefinition c = d.ComponentDefinition;
            foreach (string line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l != "" && !l.StartsWith("#")))
            {
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                Func<int, double> n = i => double.Parse(f[i], CultureInfo.InvariantCulture);
                if (f[0] == "box")
                    c.box = new Box(new Point(n(1), n(2), n(3)), new Point(n(4), n(5), n(6)));
                else if (f[0] == "point")
                    c.WorkPoints.items.Add(new WorkPoint(f[1], new Point(n(2), n(3), n(4))));
                else if (f[0] == "axis")
                    c.WorkAxes.items.Add(new WorkAxis(f[1], new Point(n(2), n(3), n(4)), new Vector(n(5), n(6), n(7))));
                else if (f[0] == "property")
                    d.PropertySets[4].items[f[1]] = new Property { Value = string.Join(" ", f.Skip(2)) };
                else if (f[0] == "parameter")
                    c.Parameters.UserParameters.items[f[1]] = new UserParameter { Value = n(2) };
                else
                    throw new InvalidDataException(file + ": unknown entry " + line);
            }
            return d;
        }

        /// <summary>A derived part exports its source assembly; any other part writes its own file format.</summary>
        internal override IEnumerable<string> Lines(string format)
        {
            PartComponentDefinition c = ComponentDefinition;
            AssemblyDocument src = c.ReferenceComponents.DerivedAssemblyComponents.source;
            if (src != null)
                return new[] { "derived " + src.FullFileName + " " + format }.Concat(src.ComponentDefinition.Occurrences.Where(o => !o.Suppressed)
                    .Select(o => o.Name + " " + string.Join(" ", new[] { o.RangeBox.MinPoint, o.RangeBox.MaxPoint }
                        .SelectMany(p => new[] { p.X, p.Y, p.Z }).Select(v => (Math.Round(v, 4) + 0.0).ToString("F4", CultureInfo.InvariantCulture)))));
            Func<Point, string> pt = p => Num(p.X) + " " + Num(p.Y) + " " + Num(p.Z);
            return new[] { "box " + pt(c.box.MinPoint) + " " + pt(c.box.MaxPoint) }
                .Concat(c.WorkPoints.items.Skip(1).Select(w => "point " + w.Name + " " + pt(w.Point)))
                .Concat(c.WorkAxes.items.Skip(3).Select(a => "axis " + a.Name + " " + pt(a.Root) + " " + pt(new Point(a.Direction.X, a.Direction.Y, a.Direction.Z))))
                .Concat(PropertySets[4].items.Select(p => "property " + p.Key + " " + p.Value.Value))
                .Concat(c.Parameters.UserParameters.items.Select(p => "parameter " + p.Key + " " + Num(Convert.ToDouble(p.Value.Value, CultureInfo.InvariantCulture))));
        }
    }

    /// <summary>Sets 1 to 3 are empty; set 4 holds the part's user-defined properties.</summary>
    public class PropertySets
    {
        private readonly PropertySet[] sets = { new PropertySet(), new PropertySet(), new PropertySet(), new PropertySet() };
        public PropertySet this[int index] { get { return sets[index - 1]; } }
    }

    public class PropertySet
    {
        internal readonly Dictionary<string, Property> items = new Dictionary<string, Property>();
        public Property this[string name] { get { return items[name]; } }
    }

    public class Property { public object Value { get; set; } }

    public class UserParameter { public object Value { get; set; } }

    public class UserParameters
    {
        internal readonly Dictionary<string, UserParameter> items = new Dictionary<string, UserParameter>();
        public UserParameter this[string name] { get { return items[name]; } }
    }

    public class Parameters { public UserParameters UserParameters { get; } = new UserParameters(); }

    public class PartComponentDefinition
    {
        internal Box box = new Box();
        internal PartComponentDefinition(PartDocument doc) { Document = doc; ReferenceComponents.DerivedAssemblyComponents.owner = this; }

        public PartDocument Document { get; private set; }
        public WorkPoints WorkPoints { get; } = new WorkPoints();
        public WorkAxes WorkAxes { get; } = new WorkAxes();
        public Parameters Parameters { get; } = new Parameters();
        public ReferenceComponents ReferenceComponents { get; } = new ReferenceComponents();
    }

    public class ReferenceComponents { public DerivedAssemblyComponents DerivedAssemblyComponents { get; } = new DerivedAssemblyComponents(); }

    public enum DerivedComponentOptionEnum { kDerivedIncludeAll = 0 }

    public class DerivedAssemblyDefinition
    {
        internal AssemblyDocument source;
        /// <summary>
        /// These options are stored but never read in this stub, and the derived export always
        /// takes every unsuppressed occurrence of the source, whereas Inventor applies them when it
        /// derives the part.
        /// </summary>
        public DerivedComponentOptionEnum InclusionOption { get; set; }
        public bool KeepSeams { get; set; }
        public bool IndependentSolidsOnFailedBoolean { get; set; }
        public bool UseColorOverridesFromSource { get; set; }
    }

    public class DerivedAssemblyComponent { public bool SuppressLinkToFile { get; set; } }

    public class DerivedAssemblyComponents
    {
        internal AssemblyDocument source;
        internal PartComponentDefinition owner;

        /// <summary>Takes the open assembly whose FullFileName is the given path.</summary>
        public DerivedAssemblyDefinition CreateDefinition(string fullDocumentName)
        {
            return new DerivedAssemblyDefinition { source = (AssemblyDocument)owner.Document.Parent.Documents.open.First(d => d is AssemblyDocument
                && string.Equals(d.FullFileName, fullDocumentName, StringComparison.OrdinalIgnoreCase)) };
        }

        public DerivedAssemblyComponent Add(DerivedAssemblyDefinition definition)
        {
            source = definition.source;
            return new DerivedAssemblyComponent();
        }
    }

    public class AssemblyComponentDefinition
    {
        internal AssemblyComponentDefinition(Application app) { Application = app; Occurrences = new ComponentOccurrences(this); }

        public Application Application { get; private set; }
        public ComponentOccurrences Occurrences { get; private set; }
        public WorkPoints WorkPoints { get; } = new WorkPoints();
        public WorkAxes WorkAxes { get; } = new WorkAxes();

        /// <summary>The union of the unsuppressed occurrences' boxes, all 0 when there is none.</summary>
        public Box RangeBox
        {
            get { return Occurrences.Where(o => !o.Suppressed).Select(o => o.RangeBox).DefaultIfEmpty(new Box()).Aggregate((a, b) => a.Union(b)); }
        }

        /// <summary>
        /// Sets each occurrence to the matrix at the same index and ignores ignoreConstraints, as
        /// no constraints exist here; Inventor's call works against the assembly's constraints.
        /// </summary>
        public void TransformOccurrences(ObjectCollection occurrences, ObjectCollection transforms, bool ignoreConstraints)
        {
            for (int i = 0; i < occurrences.items.Count; i++)
                ((ComponentOccurrence)occurrences.items[i]).Transformation = (Matrix)transforms.items[i];
        }
    }

    /// <summary>1-based, in insertion order.</summary>
    public class ComponentOccurrences : IEnumerable<ComponentOccurrence>
    {
        internal readonly List<ComponentOccurrence> items = new List<ComponentOccurrence>();
        private readonly AssemblyComponentDefinition owner;
        private readonly Dictionary<string, int> counts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        internal ComponentOccurrences(AssemblyComponentDefinition owner) { this.owner = owner; }

        public ComponentOccurrence this[int index] { get { return items[index - 1]; } }
        public int Count { get { return items.Count; } }
        public IEnumerator<ComponentOccurrence> GetEnumerator() { return items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return items.GetEnumerator(); }

        /// <summary>Opens the part as Documents.Open(file, false) does and places it with a copy of the matrix.</summary>
        public ComponentOccurrence Add(string file, Matrix position)
        {
            PartDocument part = (PartDocument)owner.Application.Documents.Open(file, false);
            string name = Path.GetFileNameWithoutExtension(file.Replace('\\', '/'));
            int n;
            counts.TryGetValue(name, out n);
            counts[name] = ++n;
            ComponentOccurrence o = new ComponentOccurrence(this, part.ComponentDefinition, name + ":" + n) { Transformation = position };
            items.Add(o);
            return o;
        }
    }

    public class ComponentOccurrence
    {
        private readonly ComponentOccurrences owner;
        private Matrix transformation;
        internal ComponentOccurrence(ComponentOccurrences owner, PartComponentDefinition definition, string name) { this.owner = owner; Definition = definition; Name = name; }

        public string Name { get; private set; }
        public PartComponentDefinition Definition { get; private set; }
        public Matrix Transformation { get { return transformation.Copy(); } set { transformation = value.Copy(); } }
        public Box RangeBox { get { return transformation.Apply(Definition.box); } }
        public bool Suppressed { get; private set; }

        public void Suppress(bool skipDocumentSave) { Suppressed = true; }
        public void Unsuppress() { Suppressed = false; }
        public void Delete() { owner.items.Remove(this); }
        public void SetTransformWithoutConstraints(Matrix matrix) { Transformation = matrix; }

        /// <summary>A work point of the part, placed in assembly coordinates.</summary>
        public void CreateGeometryProxy(object geometry, out object result)
        {
            WorkPoint w = (WorkPoint)geometry;
            result = new WorkPointProxy(w.Name, transformation.Apply(w.Point));
        }
    }
}
