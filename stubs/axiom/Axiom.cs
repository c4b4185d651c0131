// Stand-in for the Axiom 3D engine (the renderer that the module engine drew its scenes with),
// which can't be had here. It holds only the types and members that Zalralix.Unleashed and
// Zalralix.Unleashed.Core call: a scene of nodes, entities, lights, particle systems and a camera
// kept as plain state, materials with their techniques, passes and texture units, module resources
// looked up by name, keyboard state, and a render window that is a plain Form. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Zalralix.Maths;

namespace Axiom.Core
{
    public class FrameEventArgs : EventArgs
    {
        public float TimeSinceLastFrame;
    }

    public class ColorEx
    {
        public float a, r, g, b;

        public ColorEx(float a, float r, float g, float b)
        {
            this.a = a; this.r = r; this.g = g; this.b = b;
        }
    }

    public class Node
    {
        private Vector3 initialPosition;
        private Quaternion initialOrientation = Quaternion.Identity;

        public Vector3 Position { get; set; }
        public Quaternion Orientation { get; set; } = Quaternion.Identity;
        public Vector3 Scale { get; set; } = new Vector3(1, 1, 1);

        public void SetInitialState()
        {
            initialPosition = Position;
            initialOrientation = Orientation;
        }

        public void ResetToInitialState()
        {
            Position = initialPosition;
            Orientation = initialOrientation;
        }
    }

    public abstract class MovableObject
    {
        public string Name;
        public Node ParentNode { get; internal set; }
        public bool IsVisible { get; set; } = true;
    }

    public class SceneNode : Node
    {
        private readonly List<MovableObject> objects = new List<MovableObject>();

        public bool IsVisible { get; set; } = true;

        public void AttachObject(MovableObject obj)
        {
            obj.ParentNode = this;
            objects.Add(obj);
        }
    }

    public class SubEntity
    {
        public Axiom.Graphics.Material Material { get; set; }
    }

    /// <summary>
    /// A mesh placed in the scene. The stand-in reads no mesh file: each entity has one sub-entity
    /// whose material is named after the mesh.
    /// </summary>
    public class Entity : MovableObject
    {
        public Entity(string name, string meshName)
        {
            Name = name;
            MeshName = meshName;
            SubEntities = new List<SubEntity> { new SubEntity { Material = Axiom.Graphics.MaterialManager.Instance.Load(Path.GetFileNameWithoutExtension(meshName)) } };
        }

        public string MeshName { get; private set; }
        public List<SubEntity> SubEntities { get; private set; }

        /// <summary>The mesh's animations; none, as no mesh file is read.</summary>
        public List<Axiom.Animating.Animation> Animations { get; } = new List<Axiom.Animating.Animation>();
    }

    public enum LightType
    {
        Point,
        Directional,
        Spotlight
    }

    public class Light : MovableObject
    {
        public ColorEx Diffuse { get; set; }
        public ColorEx Specular { get; set; }
        public Vector3 Position { get; set; }
        public Vector3 Direction { get; set; }
        public LightType Type { get; set; }
        public float AttenuationRange, AttenuationConstant, AttenuationLinear, AttenuationQuadratic;

        public void SetAttenuation(float range, float constant, float linear, float quadratic)
        {
            AttenuationRange = range;
            AttenuationConstant = constant;
            AttenuationLinear = linear;
            AttenuationQuadratic = quadratic;
        }
    }

    public class ParticleSystem : MovableObject
    {
        public ParticleSystem(string name, string template)
        {
            Name = name;
            Template = template;
        }

        public string Template { get; private set; }
    }

    /// <summary>
    /// The viewpoint; it stays at the origin looking down -Z, where the tracker reports its poses.
    /// </summary>
    public class Camera
    {
        public Vector3 DerivedPosition { get; set; }
        public Quaternion DerivedOrientation { get; set; } = Quaternion.Identity;
        public Vector3 DerivedDirection { get { return DerivedOrientation * new Vector3(0, 0, -1); } }

        /// <summary>Vertical field of view in radians.</summary>
        public float FieldOfView { get; set; } = Utility.DegreesToRadians(45);
    }

    public class SceneManager
    {
        private readonly Dictionary<string, Light> lights = new Dictionary<string, Light>();

        public Light GetLightNull(string name)
        {
            Light l;
            return lights.TryGetValue(name, out l) ? l : null;
        }

        public Light CreateLight(string name)
        {
            Light l = new Light { Name = name };
            lights.Add(name, l);
            return l;
        }

        public void RemoveLight(Light light)
        {
            lights.Remove(light.Name);
        }
    }

    /// <summary>
    /// Resources by name: files in the search folders, then data added from archives such as a
    /// module package.
    /// </summary>
    public static class ResourceManager
    {
        private static readonly List<string> searchPaths = new List<string>();
        private static readonly Dictionary<string, byte[]> data = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public static void AddCommonSearchPath(string path)
        {
            lock (searchPaths)
                searchPaths.Add(path);
        }

        public static void AddCommonData(string name, byte[] bytes)
        {
            lock (data)
                data[name] = bytes;
        }

        public static void RemoveCommonData(string name)
        {
            lock (data)
                data.Remove(name);
        }

        public static void ClearCommonResources()
        {
            lock (searchPaths)
                searchPaths.Clear();
            lock (data)
                data.Clear();
        }

        /// <summary>
        /// The path of a resource that is a file in a search folder; throws when there is none.
        /// </summary>
        public static string FindCommonResourcePath(string name)
        {
            lock (searchPaths)
                foreach (string dir in searchPaths)
                {
                    string path = Path.Combine(dir, name);
                    if (File.Exists(path))
                        return path;
                }
            throw new FileNotFoundException("Resource not found in the search paths", name);
        }

        /// <summary>
        /// A resource's data added from an archive, or null.
        /// </summary>
        public static Stream FindCommonResourceData(string name)
        {
            byte[] bytes;
            lock (data)
                if (!data.TryGetValue(name, out bytes))
                    return null;
            return new MemoryStream(bytes, false);
        }
    }

    /// <summary>
    /// The window the scene is shown in: a plain form.
    /// </summary>
    public class RenderWindow : Form
    {
        public RenderWindow(string title, int width, int height, bool fullScreen)
        {
            Text = title;
            ClientSize = new System.Drawing.Size(width, height);
            IsFullScreen = fullScreen;
            KeyPreview = true;
            if (fullScreen)
            {
                FormBorderStyle = FormBorderStyle.None;
                WindowState = FormWindowState.Maximized;
            }
        }

        /// <summary>The control that shows the scene.</summary>
        public new object Handle { get { return this; } }

        public bool IsFullScreen { get; private set; }
    }
}

namespace Axiom.Graphics
{
    public enum SceneBlendFactor
    {
        One,
        Zero,
        DestColor,
        SourceColor,
        OneMinusDestColor,
        OneMinusSourceColor,
        DestAlpha,
        SourceAlpha,
        OneMinusDestAlpha,
        OneMinusSourceAlpha
    }

    public enum CullingMode
    {
        None,
        Clockwise,
        CounterClockwise
    }

    public class TextureUnitState
    {
        public TextureUnitState(string textureName)
        {
            TextureName = textureName;
        }

        public string TextureName { get; private set; }

        public void SetTextureName(string name)
        {
            TextureName = name;
        }

        public TextureUnitState Clone(Pass parent)
        {
            return new TextureUnitState(TextureName);
        }
    }

    public class Pass
    {
        private readonly List<TextureUnitState> units = new List<TextureUnitState>();

        public SceneBlendFactor SourceBlendFactor { get; private set; } = SceneBlendFactor.One;
        public SceneBlendFactor DestinationBlendFactor { get; private set; } = SceneBlendFactor.Zero;
        public CullingMode CullingMode { get; set; } = CullingMode.Clockwise;
        public bool ColorWriteEnabled { get; set; } = true;
        public int TextureUnitStageCount { get { return units.Count; } }

        public void SetSceneBlending(SceneBlendFactor source, SceneBlendFactor destination)
        {
            SourceBlendFactor = source;
            DestinationBlendFactor = destination;
        }

        public TextureUnitState GetTextureUnitState(int index) { return units[index]; }
        public void AddTextureUnitState(TextureUnitState state) { units.Add(state); }
        public TextureUnitState CreateTextureUnitState(string textureName) { return new TextureUnitState(textureName); }
        public void RemoveAllTextureUnitStates() { units.Clear(); }

        internal Pass Clone()
        {
            Pass p = new Pass { SourceBlendFactor = SourceBlendFactor, DestinationBlendFactor = DestinationBlendFactor, CullingMode = CullingMode, ColorWriteEnabled = ColorWriteEnabled };
            foreach (TextureUnitState t in units)
                p.units.Add(t.Clone(p));
            return p;
        }
    }

    public class Technique
    {
        internal readonly List<Pass> passes = new List<Pass>();

        public int PassCount { get { return passes.Count; } }
        public Pass GetPass(int index) { return index < passes.Count ? passes[index] : null; }
    }

    public class Material
    {
        private readonly List<Technique> techniques = new List<Technique>();

        /// <summary>
        /// A material of one technique with one pass, drawn with the texture of its name.
        /// </summary>
        public Material(string name)
        {
            Name = name;
            Technique t = new Technique();
            Pass p = new Pass();
            p.AddTextureUnitState(new TextureUnitState(name + ".png"));
            t.passes.Add(p);
            techniques.Add(t);
        }

        public string Name { get; private set; }
        public bool Lighting { get; set; } = true;
        public int TechniqueCount { get { return techniques.Count; } }

        public CullingMode CullingMode
        {
            set
            {
                foreach (Technique t in techniques)
                    foreach (Pass p in t.passes)
                        p.CullingMode = value;
            }
        }

        public Technique GetTechnique(int index) { return index < techniques.Count ? techniques[index] : null; }
        public Technique GetBestTechnique() { return GetTechnique(0); }

        public Material Clone(string newName)
        {
            Material m = new Material(newName) { Lighting = Lighting };
            m.techniques.Clear();
            foreach (Technique t in techniques)
            {
                Technique c = new Technique();
                foreach (Pass p in t.passes)
                    c.passes.Add(p.Clone());
                m.techniques.Add(c);
            }
            MaterialManager.Instance.Add(m);
            return m;
        }
    }

    public class MaterialManager
    {
        public static readonly MaterialManager Instance = new MaterialManager();

        private readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();

        public Material GetByName(string name)
        {
            lock (materials)
            {
                Material m;
                return materials.TryGetValue(name, out m) ? m : null;
            }
        }

        /// <summary>
        /// The material of this name, made plain when it doesn't exist yet.
        /// </summary>
        public Material Load(string name)
        {
            return GetByName(name) ?? Add(new Material(name));
        }

        internal Material Add(Material m)
        {
            lock (materials)
                materials[m.Name] = m;
            return m;
        }
    }
}

namespace Axiom.Input
{
    /// <summary>
    /// Key codes; each has the value of the same key in System.Windows.Forms.Keys.
    /// </summary>
    public enum KeyCodes
    {
        Tab = 9, Return = 13, Escape = 27, Space = 32,
        D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Semicolon = 186, Equals = 187, Comma = 188, Minus = 189, Period = 190, Slash = 191, Grave = 192,
        LeftBracket = 219, RightBracket = 221, Quote = 222
    }

    /// <summary>
    /// The keyboard state of a render window.
    /// </summary>
    public class InputReader
    {
        private readonly HashSet<KeyCodes> pressed = new HashSet<KeyCodes>();

        public InputReader(Control window)
        {
            window.KeyDown += (s, e) => { lock (pressed) pressed.Add((KeyCodes)e.KeyCode); };
            window.KeyUp += (s, e) => { lock (pressed) pressed.Remove((KeyCodes)e.KeyCode); };
        }

        public bool IsKeyPressed(KeyCodes key)
        {
            lock (pressed)
                return pressed.Contains(key);
        }
    }
}

namespace Axiom.Animating
{
    /// <summary>
    /// A named animation of a mesh, with its length in seconds.
    /// </summary>
    public class Animation
    {
        public Animation(string name, float length)
        {
            Name = name;
            Length = length;
        }

        public string Name { get; private set; }
        public float Length { get; private set; }
    }
}
