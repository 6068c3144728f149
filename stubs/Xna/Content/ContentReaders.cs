// Stand-in for XNA 3.1: readers for the placeholder content files, in place of compiled .xnb assets.
// Texture2D/TextureCube: .png (size from the header). SpriteFont: .spritefont (XNA font description XML).
// Effect: .fx (parameter declarations with array sizes, technique and pass names). Model: .obj (Wavefront).
// Video: .video (one line "width height seconds").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    internal static class ContentReaders
    {
        internal static object Read(Type type, string path, string assetName, GraphicsDevice device)
        {
            string extension = type == typeof(Texture2D) || type == typeof(TextureCube) ? ".png"
                : type == typeof(SpriteFont) ? ".spritefont"
                : type == typeof(Effect) ? ".fx"
                : type == typeof(Model) ? ".obj"
                : type == typeof(Video) ? ".video"
                : null;
            if (extension == null)
                throw new ContentLoadException("Error loading \"" + assetName + "\". The stand-in cannot load " + type + ".");
            path += extension;
            if (!File.Exists(path))
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
            try
            {
                if (type == typeof(Texture2D) || type == typeof(TextureCube))
                {
                    int width, height;
                    ReadPngSize(path, out width, out height);
                    return type == typeof(Texture2D) ? (object)new Texture2D(device, width, height) : new TextureCube(device);
                }
                if (type == typeof(SpriteFont))
                    return ReadFont(path);
                if (type == typeof(Effect))
                    return ReadEffect(path, device);
                if (type == typeof(Model))
                    return ReadModel(path, device);
                return ReadVideo(path);
            }
            catch (Exception e)
            {
                if (e is ContentLoadException)
                    throw;
                throw new ContentLoadException("Error loading \"" + assetName + "\". " + e.Message, e);
            }
        }

        static void ReadPngSize(string path, out int width, out int height)
        {
            byte[] h = new byte[24];
            int n;
            using (FileStream s = File.OpenRead(path))
                n = s.Read(h, 0, 24);
            if (n < 24 || h[0] != 0x89 || h[1] != 'P' || h[2] != 'N' || h[3] != 'G' || Encoding.ASCII.GetString(h, 12, 4) != "IHDR")
                throw new ContentLoadException(path + " is not a PNG file.");
            width = (h[16] << 24) | (h[17] << 16) | (h[18] << 8) | h[19];
            height = (h[20] << 24) | (h[21] << 16) | (h[22] << 8) | h[23];
        }

        static SpriteFont ReadFont(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.Load(path);
            XmlNode size = doc.GetElementsByTagName("Size")[0];
            XmlNode spacing = doc.GetElementsByTagName("Spacing")[0];
            XmlNode defaultCharacter = doc.GetElementsByTagName("DefaultCharacter")[0];
            if (size == null)
                throw new ContentLoadException(path + " has no Size.");
            List<int[]> regions = new List<int[]>();
            foreach (XmlElement region in doc.GetElementsByTagName("CharacterRegion"))
                regions.Add(new int[] { FontChar(region["Start"]), FontChar(region["End"]) });
            if (regions.Count == 0)
                regions.Add(new int[] { 32, 126 });
            return new SpriteFont(ParseFloat(size.InnerText), spacing == null ? 0f : ParseFloat(spacing.InnerText), regions,
                defaultCharacter == null || defaultCharacter.InnerText.Length == 0 ? (char?)null : FontChar(defaultCharacter));
        }

        static char FontChar(XmlNode node)
        {
            string text = node.InnerText;
            return text.Length == 1 ? text[0] : text.Trim()[0];
        }

        static Effect ReadEffect(string path, GraphicsDevice device)
        {
            string text = File.ReadAllText(path);
            text = Regex.Replace(text, @"/\*.*?\*/", " ", RegexOptions.Singleline);
            text = Regex.Replace(text, @"//[^\n]*", " ");
            Dictionary<string, string> defines = new Dictionary<string, string>();
            StringBuilder body = new StringBuilder();
            foreach (string line in text.Split('\n'))
            {
                Match define = Regex.Match(line, @"^\s*#\s*define\s+(\w+)\s+(\S+)");
                if (define.Success)
                    defines[define.Groups[1].Value] = define.Groups[2].Value;
                if (!line.TrimStart().StartsWith("#"))
                    body.Append(line).Append('\n');
            }

            // Walks the top level: declarations end at ';', technique blocks are read, other blocks (functions,
            // structs, initialisers such as sampler_state) are skipped.
            List<EffectParameter> parameters = new List<EffectParameter>();
            List<EffectTechnique> techniques = new List<EffectTechnique>();
            string src = body.ToString();
            StringBuilder statement = new StringBuilder();
            for (int i = 0; i < src.Length; i++)
            {
                char c = src[i];
                if (c == '{')
                {
                    int end = MatchingBrace(src, i);
                    string head = statement.ToString().Trim();
                    Match technique = Regex.Match(head, @"^technique\w*\s*(\w*)");
                    if (technique.Success)
                    {
                        List<string> passes = new List<string>();
                        foreach (Match pass in Regex.Matches(src.Substring(i, end - i), @"\bpass\b\s*(\w*)"))
                            passes.Add(pass.Groups[1].Value);
                        if (passes.Count == 0)
                            passes.Add("");
                        techniques.Add(new EffectTechnique(technique.Groups[1].Value, passes));
                        statement.Clear();
                    }
                    else if (!(head.Contains("=") && !head.Contains("(")))
                        statement.Clear();
                    i = end;
                }
                else if (c == ';')
                {
                    Declare(statement.ToString(), defines, parameters);
                    statement.Clear();
                }
                else
                    statement.Append(c);
            }
            if (techniques.Count == 0)
                throw new ContentLoadException(path + " declares no technique.");
            return new Effect(device, parameters, techniques);
        }

        static int MatchingBrace(string s, int open)
        {
            int depth = 0;
            for (int i = open; i < s.Length; i++)
            {
                if (s[i] == '{')
                    depth++;
                else if (s[i] == '}' && --depth == 0)
                    return i;
            }
            throw new ContentLoadException("Unbalanced braces in effect.");
        }

        static readonly HashSet<string> modifiers = new HashSet<string> { "uniform", "extern", "shared", "const", "volatile", "row_major", "column_major" };

        // e.g. "float4x4 World : WORLD", "float2 SampleOffsets[SAMPLE_COUNT]", "texture Texture", "sampler S = sampler_state".
        static void Declare(string statement, Dictionary<string, string> defines, List<EffectParameter> parameters)
        {
            string s = statement;
            int cut = s.IndexOf('=');
            if (cut >= 0)
                s = s.Substring(0, cut);
            s = Regex.Replace(s, "<[^>]*>", " ");
            cut = s.IndexOf(':');
            if (cut >= 0)
                s = s.Substring(0, cut);
            s = Regex.Replace(s, @"\s*\[\s*(\w+)\s*\]", "[$1]");
            List<string> tokens = new List<string>(s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
            if (tokens.Contains("static") || tokens.Contains("typedef") || tokens.Contains("struct") || s.Contains("("))
                return;
            tokens.RemoveAll(modifiers.Contains);
            if (tokens.Count < 2)
                return;
            foreach (string declarator in string.Join(" ", tokens.GetRange(1, tokens.Count - 1)).Split(','))
            {
                Match m = Regex.Match(declarator.Trim(), @"^(\w+)(?:\[(\w+)\])?$");
                if (!m.Success)
                    continue;
                int count = 0;
                if (m.Groups[2].Success)
                {
                    string size = m.Groups[2].Value;
                    string defined;
                    if (defines.TryGetValue(size, out defined))
                        size = defined;
                    count = int.Parse(size, CultureInfo.InvariantCulture);
                }
                parameters.Add(new EffectParameter(m.Groups[1].Value, count));
            }
        }

        class ObjGroup
        {
            public string Name;
            public List<int> Declared = new List<int>();
            public List<int> Referenced = new List<int>();
            public int Triangles;
        }

        // Each o/g group becomes a mesh on its own bone under root bone 0, with a BasicEffect; its vertices are those
        // its faces use (or, without faces, those declared in it). Tag is { boxes by group, null, box of the whole }.
        static Model ReadModel(string path, GraphicsDevice device)
        {
            List<Vector3> positions = new List<Vector3>();
            List<ObjGroup> groups = new List<ObjGroup>();
            ObjGroup current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw;
                int hash = line.IndexOf('#');
                if (hash >= 0)
                    line = line.Substring(0, hash);
                string[] t = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0)
                    continue;
                if (t[0] == "o" || t[0] == "g")
                    current = Group(groups, t.Length > 1 ? string.Join(" ", t, 1, t.Length - 1) : "default");
                else if (t[0] == "v")
                {
                    positions.Add(new Vector3(ParseFloat(t[1]), ParseFloat(t[2]), ParseFloat(t[3])));
                    if (current != null)
                        current.Declared.Add(positions.Count - 1);
                }
                else if (t[0] == "f")
                {
                    if (current == null)
                        current = Group(groups, "default");
                    current.Triangles += t.Length - 3;
                    for (int k = 1; k < t.Length; k++)
                    {
                        int index = int.Parse(t[k].Split('/')[0], CultureInfo.InvariantCulture);
                        index = index < 0 ? positions.Count + index : index - 1;
                        if (index < 0 || index >= positions.Count)
                            throw new ContentLoadException(path + ": face uses a vertex that does not exist.");
                        current.Referenced.Add(index);
                    }
                }
            }

            ModelBone root = new ModelBone("root", 0, null, Matrix.Identity);
            List<ModelBone> bones = new List<ModelBone> { root };
            List<ModelMesh> meshes = new List<ModelMesh>();
            Dictionary<string, BoundingBox> boxes = new Dictionary<string, BoundingBox>();
            List<Vector3> all = new List<Vector3>();
            foreach (ObjGroup g in groups)
            {
                List<int> indices = g.Triangles > 0 ? g.Referenced : g.Declared;
                if (indices.Count == 0)
                    continue;
                List<Vector3> points = indices.ConvertAll(i => positions[i]);
                BoundingBox box = Box(points);
                Vector3 center = (box.Min + box.Max) * 0.5f;
                float radius = 0f;
                foreach (Vector3 p in points)
                    radius = Math.Max(radius, Vector3.Distance(center, p));
                ModelBone bone = new ModelBone(g.Name, bones.Count, root, Matrix.Identity);
                bones.Add(bone);
                meshes.Add(new ModelMesh(bone, new BoundingSphere(center, radius), new BasicEffect(device, null)));
                boxes[g.Name] = box;
                all.AddRange(points);
            }
            object whole = all.Count > 0 ? Box(all) : new BoundingBox();
            return new Model(bones, meshes, new object[] { boxes, null, whole });
        }

        static ObjGroup Group(List<ObjGroup> groups, string name)
        {
            ObjGroup g = groups.Find(x => x.Name == name);
            if (g == null)
            {
                g = new ObjGroup { Name = name };
                groups.Add(g);
            }
            return g;
        }

        static BoundingBox Box(List<Vector3> points)
        {
            Vector3 min = points[0], max = points[0];
            foreach (Vector3 p in points)
            {
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            return new BoundingBox(min, max);
        }

        static Video ReadVideo(string path)
        {
            string[] t = File.ReadAllText(path).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (t.Length < 3)
                throw new ContentLoadException(path + " must read \"width height seconds\".");
            return new Video(int.Parse(t[0], CultureInfo.InvariantCulture), int.Parse(t[1], CultureInfo.InvariantCulture),
                TimeSpan.FromSeconds(double.Parse(t[2].Replace(',', '.'), CultureInfo.InvariantCulture)));
        }

        static float ParseFloat(string s)
        {
            return float.Parse(s.Trim(), CultureInfo.InvariantCulture);
        }
    }
}
