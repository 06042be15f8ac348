// Stand-in for Managed DirectX (Direct3D meshes), which these machines can't run: reads DirectX .x
// text files, gives vertex positions, bounding spheres and ray hits for real; draws nothing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using Microsoft.DirectX;

namespace Microsoft.DirectX.Direct3D
{
    [Flags]
    public enum MeshFlags { Managed = 0x220 }
    [Flags]
    public enum LockFlags { None = 0, ReadOnly = 0x10 }
    [Flags]
    public enum VertexFormats { None = 0, Position = 0x2 }

    public struct Material
    {
        public Color Diffuse;
        public Color Ambient;
    }

    public struct ExtendedMaterial
    {
        public Material Material3D;
        public string TextureFilename;
    }

    public class Texture
    {
    }

    public static class TextureLoader
    {
        /// <summary>
        /// The real loader decodes the image into a texture for the device, but this one ignores
        /// the device, reads nothing and gives an empty Texture after only checking that the file
        /// exists.
        /// </summary>
        public static Texture FromFile(Device device, string srcFile)
        {
            // Windows paths: the backslash separates folders
            if (!File.Exists(srcFile.Replace('\\', Path.DirectorySeparatorChar)))
            {
                throw new FileNotFoundException("Texture not found", srcFile);
            }
            return new Texture();
        }
    }

    public struct IntersectInformation
    {
        public float Dist;
    }

    public class VertexBuffer
    {
        Vector3[] positions;

        internal VertexBuffer(Vector3[] positions)
        {
            this.positions = positions;
        }

        /// <summary>
        /// Offset, size and flags are ignored, so the stream always carries the whole positions
        /// array rather than the locked range, and Unlock has nothing to release.
        /// </summary>
        public GraphicsStream Lock(int offsetToLock, int sizeToLock, LockFlags flags)
        {
            return new GraphicsStream(positions);
        }

        public void Unlock()
        {
        }
    }

    public static class Geometry
    {
        // Mittelpunkt = Mittel der Vertices, Radius = groesster Abstand davon
        public static float ComputeBoundingSphere(GraphicsStream data, int numVertices, VertexFormats vertexFormat, out Vector3 center)
        {
            // The vertex format is ignored and positions come straight from the array, whereas the
            // real function steps through raw vertex data by the format's size.
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < numVertices; i++)
            {
                x += data.Positions[i].X;
                y += data.Positions[i].Y;
                z += data.Positions[i].Z;
            }
            center = numVertices > 0 ? new Vector3((float)(x / numVertices), (float)(y / numVertices), (float)(z / numVertices)) : new Vector3();
            double radius = 0;
            for (int i = 0; i < numVertices; i++)
            {
                Vector3 d = data.Positions[i] - center;
                radius = Math.Max(radius, Math.Sqrt((double)d.X * d.X + (double)d.Y * d.Y + (double)d.Z * d.Z));
            }
            return (float)radius;
        }
    }

    public class Mesh
    {
        Vector3[] positions;
        int[] triangles; // drei Indizes je Dreieck

        public VertexBuffer VertexBuffer
        {
            get { return new VertexBuffer(positions); }
        }

        public int NumberVertices
        {
            get { return positions.Length; }
        }

        public VertexFormats VertexFormat
        {
            get { return VertexFormats.Position; }
        }

        /// <summary>
        /// Draws nothing here, unlike the real mesh, which draws the faces of that attribute
        /// subset.
        /// </summary>
        public void DrawSubset(int attributeID)
        {
        }

        /// <summary>
        /// Nearest hit over all triangles, either face, at or ahead of the origin; false where nothing
        /// is hit or the direction is zero.
        /// </summary>
        public bool Intersect(Vector3 rayPos, Vector3 rayDir, out IntersectInformation closestHit)
        {
            closestHit = new IntersectInformation();
            double best = double.MaxValue;
            double[] d = { rayDir.X, rayDir.Y, rayDir.Z };
            for (int i = 0; i < triangles.Length; i += 3)
            {
                Vector3 v0 = positions[triangles[i]], v1 = positions[triangles[i + 1]], v2 = positions[triangles[i + 2]];
                double[] e1 = { v1.X - (double)v0.X, v1.Y - (double)v0.Y, v1.Z - (double)v0.Z };
                double[] e2 = { v2.X - (double)v0.X, v2.Y - (double)v0.Y, v2.Z - (double)v0.Z };
                double[] s = { rayPos.X - (double)v0.X, rayPos.Y - (double)v0.Y, rayPos.Z - (double)v0.Z };
                double[] p = Cross(d, e2);
                double det = Dot(e1, p);
                if (det == 0)
                {
                    continue;
                }
                double u = Dot(s, p) / det;
                if (u < 0 || u > 1)
                {
                    continue;
                }
                double[] q = Cross(s, e1);
                double v = Dot(d, q) / det;
                if (v < 0 || u + v > 1)
                {
                    continue;
                }
                double t = Dot(e2, q) / det;
                if (t >= 0 && t < best)
                {
                    best = t;
                }
            }
            if (best == double.MaxValue)
            {
                return false;
            }
            closestHit.Dist = (float)best;
            return true;
        }

        static double[] Cross(double[] a, double[] b)
        {
            return new double[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
        }

        static double Dot(double[] a, double[] b)
        {
            return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        }

        /// <summary>
        /// Reads the first Mesh of a DirectX .x text file: its vertices, its faces split into
        /// triangles, and the materials of its MeshMaterialList.
        /// </summary>
        public static Mesh FromFile(string filename, MeshFlags options, Device device, out ExtendedMaterial[] materials)
        {
            // The options and device are ignored, and only positions and faces are kept, so any
            // normals or texture coordinates in the file are dropped, unlike the real loader.
            XNode root = XNode.Parse(File.ReadAllText(filename.Replace('\\', Path.DirectorySeparatorChar)));
            XNode meshNode = root.Find("Mesh");
            if (meshNode == null)
            {
                throw new InvalidDataException("No Mesh in " + filename);
            }

            Mesh mesh = new Mesh();
            int at = 0;
            List<string> values = meshNode.Values;
            mesh.positions = new Vector3[Int(values[at++])];
            for (int i = 0; i < mesh.positions.Length; i++)
            {
                mesh.positions[i] = new Vector3(Float(values[at]), Float(values[at + 1]), Float(values[at + 2]));
                at += 3;
            }
            List<int> triangles = new List<int>();
            int faces = Int(values[at++]);
            for (int f = 0; f < faces; f++)
            {
                int count = Int(values[at++]);
                for (int k = 1; k < count - 1; k++)
                {
                    triangles.Add(Int(values[at]));
                    triangles.Add(Int(values[at + k]));
                    triangles.Add(Int(values[at + k + 1]));
                }
                at += count;
            }
            mesh.triangles = triangles.ToArray();

            List<ExtendedMaterial> list = new List<ExtendedMaterial>();
            XNode materialList = meshNode.Find("MeshMaterialList");
            if (materialList != null)
            {
                // Only the material objects are read, not the list of per-face material indexes,
                // so faces are not split into subsets by material as the real loader does.
                foreach (XNode child in materialList.Children)
                {
                    XNode material = child.Type == "" ? root.FindNamed(child.Name) : child;
                    if (material == null || material.Type != "Material")
                    {
                        continue;
                    }
                    List<string> m = material.Values;
                    ExtendedMaterial em = new ExtendedMaterial();
                    em.Material3D.Diffuse = Color.FromArgb(Channel(m[3]), Channel(m[0]), Channel(m[1]), Channel(m[2]));
                    XNode texture = material.Find("TextureFilename");
                    if (texture != null && texture.Values.Count > 0)
                    {
                        em.TextureFilename = texture.Values[0];
                    }
                    list.Add(em);
                }
            }
            materials = list.ToArray();
            return mesh;
        }

        static int Int(string s)
        {
            return int.Parse(s, CultureInfo.InvariantCulture);
        }

        static float Float(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        static int Channel(string s)
        {
            return Math.Max(0, Math.Min(255, (int)Math.Round(Float(s) * 255)));
        }
    }

    /// <summary>
    /// One data object of a .x text file: its type, optional name, values in order and nested
    /// objects. A reference "{ Name }" is a child with an empty Type.
    /// </summary>
    class XNode
    {
        public string Type = "";
        public string Name = "";
        public List<string> Values = new List<string>();
        public List<XNode> Children = new List<XNode>();

        public static XNode Parse(string text)
        {
            List<string> tokens = Tokenize(text);
            int at = 0;
            XNode root = new XNode();
            ReadBody(root, tokens, ref at);
            return root;
        }

        public XNode Find(string type)
        {
            foreach (XNode child in Children)
            {
                XNode found = child.Type == type ? child : child.Find(type);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public XNode FindNamed(string name)
        {
            foreach (XNode child in Children)
            {
                XNode found = child.Type != "" && child.Name == name ? child : child.FindNamed(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static void ReadBody(XNode node, List<string> tokens, ref int at)
        {
            while (at < tokens.Count)
            {
                string token = tokens[at++];
                if (token == "}")
                {
                    return;
                }
                if (token == ";" || token == ",")
                {
                    continue;
                }
                if (token == "{")
                {
                    // Verweis auf ein benanntes Objekt
                    XNode reference = new XNode();
                    while (at < tokens.Count && tokens[at] != "}")
                    {
                        reference.Name = tokens[at++];
                    }
                    at++;
                    node.Children.Add(reference);
                    continue;
                }
                bool identifier = char.IsLetter(token[0]) || token[0] == '_';
                string name = "";
                if (identifier && at < tokens.Count && tokens[at] != "{" && at + 1 < tokens.Count && tokens[at + 1] == "{")
                {
                    name = tokens[at++];
                }
                if (identifier && at < tokens.Count && tokens[at] == "{")
                {
                    at++;
                    XNode child = new XNode();
                    child.Type = token;
                    child.Name = name;
                    ReadBody(child, tokens, ref at);
                    // Templates beschreiben nur das Format
                    if (token != "template")
                    {
                        node.Children.Add(child);
                    }
                    continue;
                }
                node.Values.Add(token.Trim('"'));
            }
        }

        static List<string> Tokenize(string text)
        {
            List<string> tokens = new List<string>();
            // Kopfzeile "xof 0303txt 0032" ueberspringen
            int i = text.StartsWith("xof ") ? text.IndexOf('\n') + 1 : 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '#' || (c == '/' && i + 1 < text.Length && text[i + 1] == '/'))
                {
                    while (i < text.Length && text[i] != '\n')
                    {
                        i++;
                    }
                }
                else if (c == '{' || c == '}' || c == ';' || c == ',')
                {
                    tokens.Add(c.ToString());
                    i++;
                }
                else if (c == '"')
                {
                    int end = text.IndexOf('"', i + 1);
                    tokens.Add(text.Substring(i, end - i + 1));
                    i = end + 1;
                }
                else
                {
                    int start = i;
                    while (i < text.Length && !char.IsWhiteSpace(text[i]) && "{};,\"".IndexOf(text[i]) < 0)
                    {
                        i++;
                    }
                    tokens.Add(text.Substring(start, i - start));
                }
            }
            return tokens;
        }
    }
}
