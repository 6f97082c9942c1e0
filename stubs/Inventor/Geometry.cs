// Stand-in for Inventor's transient geometry (Matrix, Vector, Point, Box, ...).
// It only computes placements; it renders nothing and solves no constraints.
using System;

namespace Inventor
{
    public class Point
    {
        public double X, Y, Z;
        internal Point(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Vector VectorTo(Point p) { return new Vector(p.X - X, p.Y - Y, p.Z - Z); }
        internal Point Copy() { return new Point(X, Y, Z); }
    }

    public class Vector
    {
        /// <summary>
        /// X, Y and Z are internal fields here, so code outside this assembly cannot read or set
        /// them, whereas Inventor's Vector exposes them as public properties.
        /// </summary>
        internal double X, Y, Z;
        internal Vector(double x, double y, double z) { X = x; Y = y; Z = z; }
    }

    public class UnitVector
    {
        private readonly Vector v;
        internal UnitVector(Vector v) { this.v = v; }
        public Vector AsVector() { return new Vector(v.X, v.Y, v.Z); }
    }

    public class Box
    {
        public Point MinPoint { get; private set; }
        public Point MaxPoint { get; private set; }
        internal Box(Point min, Point max) { MinPoint = min; MaxPoint = max; }
        internal Box() : this(new Point(0, 0, 0), new Point(0, 0, 0)) { }

        internal Box Union(Box b)
        {
            return new Box(new Point(Math.Min(MinPoint.X, b.MinPoint.X), Math.Min(MinPoint.Y, b.MinPoint.Y), Math.Min(MinPoint.Z, b.MinPoint.Z)),
                           new Point(Math.Max(MaxPoint.X, b.MaxPoint.X), Math.Max(MaxPoint.Y, b.MaxPoint.Y), Math.Max(MaxPoint.Z, b.MaxPoint.Z)));
        }
    }

    /// <summary>4x4 transform for column vectors: p' = M p, translation in the last column.</summary>
    public class Matrix
    {
        internal double[,] m = new double[4, 4];

        internal Matrix() { for (int i = 0; i < 4; i++) m[i, i] = 1; }

        internal Matrix Copy() { Matrix c = new Matrix(); c.m = (double[,])m.Clone(); return c; }

        public void SetTranslation(Vector v, bool resetRotation)
        {
            if (resetRotation)
                m = new Matrix().m;
            m[0, 3] = v.X; m[1, 3] = v.Y; m[2, 3] = v.Z;
        }

        /// <summary>The whole matrix becomes the right-hand rotation by angle about the axis through center.</summary>
        public void SetToRotation(double angle, Vector axis, Point center)
        {
            double len = Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z);
            double x = axis.X / len, y = axis.Y / len, z = axis.Z / len;
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            m = new double[,] {
                { t * x * x + c, t * x * y - s * z, t * x * z + s * y, 0 },
                { t * x * y + s * z, t * y * y + c, t * y * z - s * x, 0 },
                { t * x * z - s * y, t * y * z + s * x, t * z * z + c, 0 },
                { 0, 0, 0, 1 } };
            Point r = Apply(center);
            m[0, 3] = center.X - r.X; m[1, 3] = center.Y - r.Y; m[2, 3] = center.Z - r.Z;
        }

        /// <summary>this = other x this, so other is applied after this transform.</summary>
        public void MultiplyBy(Matrix other)
        {
            double[,] r = new double[4, 4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r[i, j] += other.m[i, k] * m[k, j];
            m = r;
        }

        internal Point Apply(Point p)
        {
            return new Point(m[0, 0] * p.X + m[0, 1] * p.Y + m[0, 2] * p.Z + m[0, 3],
                             m[1, 0] * p.X + m[1, 1] * p.Y + m[1, 2] * p.Z + m[1, 3],
                             m[2, 0] * p.X + m[2, 1] * p.Y + m[2, 2] * p.Z + m[2, 3]);
        }

        /// <summary>The axis-aligned box around the 8 transformed corners of b.</summary>
        internal Box Apply(Box b)
        {
            Box r = null;
            for (int i = 0; i < 8; i++)
            {
                Point p = Apply(new Point((i & 1) == 0 ? b.MinPoint.X : b.MaxPoint.X,
                                          (i & 2) == 0 ? b.MinPoint.Y : b.MaxPoint.Y,
                                          (i & 4) == 0 ? b.MinPoint.Z : b.MaxPoint.Z));
                Box c = new Box(p, p.Copy());
                r = r == null ? c : r.Union(c);
            }
            return r;
        }
    }

    public class TransientGeometry
    {
        public Matrix CreateMatrix() { return new Matrix(); }
        public Vector CreateVector(double x, double y, double z) { return new Vector(x, y, z); }
        public Point CreatePoint(double x, double y, double z) { return new Point(x, y, z); }
    }

    public class ObjectCollection
    {
        internal readonly System.Collections.Generic.List<object> items = new System.Collections.Generic.List<object>();
        public void Add(object item) { items.Add(item); }
    }

    public class TransientObjects
    {
        /// <summary>
        /// vContents is ignored and the collection always starts empty, whereas Inventor's
        /// CreateObjectCollection can fill it from the given contents.
        /// </summary>
        public ObjectCollection CreateObjectCollection(object vContents) { return new ObjectCollection(); }
    }

    public class Line
    {
        private readonly Point root;
        internal Line(Point root, Vector direction) { this.root = root; Direction = new UnitVector(direction); }
        public Point RootPoint { get { return root.Copy(); } }
        public UnitVector Direction { get; private set; }
    }

    public class WorkPoint
    {
        private readonly Point point;
        /// <summary>
        /// Name is internal here, while Inventor's WorkPoint has a public Name property.
        /// </summary>
        internal string Name;
        internal WorkPoint(string name, Point p) { Name = name; point = p; }
        public Point Point { get { return point.Copy(); } }
    }

    public class WorkPointProxy : WorkPoint
    {
        internal WorkPointProxy(string name, Point p) : base(name, p) { }
    }

    public class WorkAxis
    {
        internal string Name;
        internal Vector Direction;
        internal Point Root;
        internal WorkAxis(string name, Point root, Vector direction) { Name = name; Root = root; Direction = direction; }
        public Line Line { get { return new Line(Root, Direction); } }
    }

    /// <summary>Work features found by 1-based index or by name; a missing one throws.</summary>
    public class WorkFeatures<T> where T : class
    {
        internal readonly System.Collections.Generic.List<T> items = new System.Collections.Generic.List<T>();
        private readonly Func<T, string> name;
        internal WorkFeatures(Func<T, string> name) { this.name = name; }
        public T this[int index] { get { return items[index - 1]; } }
        public T this[string sName]
        {
            get
            {
                T f = items.Find(x => name(x) == sName);
                if (f == null) throw new ArgumentException("No work feature named " + sName);
                return f;
            }
        }
    }

    public class WorkPoints : WorkFeatures<WorkPoint> { internal WorkPoints() : base(w => w.Name) { items.Add(new WorkPoint("Center Point", new Point(0, 0, 0))); } }

    public class WorkAxes : WorkFeatures<WorkAxis>
    {
        internal WorkAxes() : base(w => w.Name)
        {
            items.Add(new WorkAxis("X Axis", new Point(0, 0, 0), new Vector(1, 0, 0)));
            items.Add(new WorkAxis("Y Axis", new Point(0, 0, 0), new Vector(0, 1, 0)));
            items.Add(new WorkAxis("Z Axis", new Point(0, 0, 0), new Vector(0, 0, 1)));
        }
    }
}
