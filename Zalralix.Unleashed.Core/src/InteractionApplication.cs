using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using Axiom.Core;
using Axiom.Graphics;
using Axiom.Input;
using ICSharpCode.SharpZipLib.Zip;
using Zalralix.Audio;
using Zalralix.Unleashed.Core.Interaction;
using Zalralix.Unleashed.Core.Logic;

[assembly: InternalsVisibleTo("Zalralix.Tests")]

namespace Zalralix.Unleashed.Core
{
    /// <summary>
    /// Runs a module: loads its package, opens its window and the camera, and then, frame by frame,
    /// takes the marker poses, lets the module process them and raises the frame event, until the
    /// window is closed or Escape is pressed. It is the loader the module sets itself up with.
    /// </summary>
    public partial class InteractionApplication : IPortalLoader1, IDisposable
    {
        public delegate object ThreadProcess();

        private const string KeyChars = "abcdefghijklmnopqrstuvwxyz0123456789 ,./'-\n\t;[]=`";
        private const int JoystickButtons = 8;

        private readonly string uid;
        private readonly string[] languageLines;
        private readonly Dictionary<string, Marker> markers = new Dictionary<string, Marker>();
        private readonly List<MarkerModel> markerModels = new List<MarkerModel>();
        private readonly Dictionary<char, bool> keyStates = new Dictionary<char, bool>();
        private readonly Dictionary<KeyCodes, bool> keyCodeStates = new Dictionary<KeyCodes, bool>();
        private readonly bool[] joystickStates = new bool[JoystickButtons];
        private int generatedNames;
        private bool closed;

        protected RenderWindow window;
        internal InputReader input;
        internal MarkerCollection models;
        internal AudioSystem audioSystem = new AudioSystem();
        internal List<ParticleSystem> particles = new List<ParticleSystem>();
        internal Axiom.Core.Camera axiomCamera = new Axiom.Core.Camera();

        public InteractionApplication(Module1 module, string name, string uid, string languageText, Stream moduleStream,
            string directory, bool reflected, bool ar, int width, int height, int bpp, bool fullscreen, int device,
            bool compatibilityMode)
        {
            this.uid = uid;
            this.languageLines = (languageText ?? "").Replace("\r", "").Split('\n');
            this.Reflected = reflected;
            this.ARInterface = ar;
            this.SceneManager = new SceneManager();
            this.models = new MarkerCollection(this);
            // The window opens on the display device chosen in Display Setup, in the display mode
            // that is set (bpp and the compatibility mode are the renderer's, which draws nothing).
            this.window = new RenderWindow(name, width, height, fullscreen);
            if (device >= 0 && device < Screen.AllScreens.Length)
            {
                window.StartPosition = FormStartPosition.Manual;
                window.Location = Screen.AllScreens[device].Bounds.Location;
            }
            this.input = new InputReader(window);
            window.KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) window.Close(); };
            window.FormClosed += (s, e) => closed = true;

            if (directory != null)
                ResourceManager.AddCommonSearchPath(directory);
            if (moduleStream != null)
                LoadPackage(moduleStream);
        }

        /// <summary>
        /// Makes every file of the module's package, a zip whose password is the module's id, a
        /// resource; module.dll is the module itself and is left out.
        /// </summary>
        private void LoadPackage(Stream moduleStream)
        {
            if (moduleStream.CanSeek)
                moduleStream.Position = 0;
            ZipInputStream zip = new ZipInputStream(moduleStream) { Password = uid, IsStreamOwner = false };
            ZipEntry entry;
            while ((entry = zip.GetNextEntry()) != null)
            {
                if (!entry.IsFile || entry.Name == "module.dll")
                    continue;
                MemoryStream data = new MemoryStream();
                zip.CopyTo(data);
                ResourceManager.AddCommonData(entry.Name, data.ToArray());
                ResourceManager.AddCommonData(Path.GetFileName(entry.Name), data.ToArray());
            }
        }

        public bool Reflected { get; private set; }
        public bool ARInterface { get; private set; }
        public bool ARInterfaceMirrored { get { return !Reflected && ARInterface; } }
        public SceneManager SceneManager { get; private set; }

        #region Running

        /// <summary>
        /// Runs the module until its window is closed or Escape is pressed.
        /// </summary>
        public void Start(Module1 module, Control invoke)
        {
            TriggerLoadingDialog();
            OpenCamera();
            RunUnrestrictedProcess(() => { module.Initalise(this); return null; });
            foreach (string pattern in markers.Keys)
                AddPattern(pattern);

            if (invoke != null && invoke.FindForm() != null)
                window.Show(invoke.FindForm());
            else
                window.Show();

            Stopwatch clock = Stopwatch.StartNew();
            float last = 0;
            while (!closed)
            {
                System.Windows.Forms.Application.DoEvents();
                if (closed)
                    break;
                float now = (float)clock.Elapsed.TotalSeconds;
                Frame(module, now - last);
                last = now;
                int wait = 33 - (int)((clock.Elapsed.TotalSeconds - now) * 1000);
                if (wait > 0)
                    Thread.Sleep(wait);
            }
        }

        /// <summary>
        /// One frame: the marker poses, the module's input events and processing, and the frame event.
        /// </summary>
        internal void Frame(Module1 module, float deltaTime)
        {
            foreach (Marker m in markers.Values)
            {
                float[] pose = null;
                ReadMarkerPose(m.Pattern, ref pose);
                m.Update(pose);
            }
            UpdateModels(deltaTime);
            DispatchInput(module);
            module.Process(deltaTime, models);
            OnFrameStarted(this, new FrameEventArgs { TimeSinceLastFrame = deltaTime });
        }

        /// <summary>
        /// Places the models on their markers' poses.
        /// </summary>
        internal void UpdateModels(float deltaTime)
        {
            foreach (MarkerModel m in markerModels)
                m.Update(deltaTime);
        }

        /// <summary>
        /// Tells the module of the keys and joystick buttons that changed since the last frame.
        /// </summary>
        private void DispatchInput(Module1 module)
        {
            foreach (char c in KeyChars)
            {
                bool state = models.KeyState(c), before;
                keyStates.TryGetValue(c, out before);
                keyStates[c] = state;
                if (state != before)
                    module.OnKeyStateChange(c, state);
            }
            foreach (KeyCodes code in Enum.GetValues(typeof(KeyCodes)))
            {
                bool state = models.KeyCodeState((int)code), before;
                keyCodeStates.TryGetValue(code, out before);
                keyCodeStates[code] = state;
                if (state != before)
                    module.OnKeyCodeStateChange((int)code, state);
            }
            for (int b = 0; b < JoystickButtons; b++)
            {
                bool state = models.JoystickButtonState(b);
                if (state != joystickStates[b])
                    module.OnJoystickButtonStateChange(b, state);
                joystickStates[b] = state;
            }
        }

        /// <summary>
        /// The frame event: sounds play on for the frame's time.
        /// </summary>
        protected virtual void OnFrameStarted(object source, FrameEventArgs e)
        {
            audioSystem.Update(e.TimeSinceLastFrame);
        }

        protected virtual void TriggerLoadingDialog()
        {
        }

        public virtual void DebugOutput<T>(T input)
        {
            Console.WriteLine(input);
        }

        public void DebugOutput(string value)
        {
            DebugOutput<string>(value);
        }

        /// <summary>
        /// Runs engine work that a module asks for with the engine's own permissions, as the module
        /// itself runs with execution permission only, and returns its result.
        /// </summary>
        internal object RunUnrestrictedProcess(ThreadProcess process)
        {
            new PermissionSet(PermissionState.Unrestricted).Assert();
            try
            {
                return process();
            }
            finally
            {
                CodeAccessPermission.RevertAssert();
            }
        }

        #endregion

        #region Camera

        partial void OpenCamera();
        partial void AddPattern(string pattern);
        partial void CloseCamera();
        partial void ReadMarkerPose(string pattern, ref float[] pose);

        #endregion

        #region IPortalLoader1 Members

        /// <summary>
        /// Places a mesh on a marker pattern. A model given no name gets one of the engine's own
        /// (XPAT_MOD...), as paddle parts do.
        /// </summary>
        public IModel1 AddModel(string file, string name, string pattern)
        {
            if (name == null)
                name = "XPAT_MOD" + (++generatedNames);
            Marker marker;
            if (!markers.TryGetValue(pattern, out marker))
                markers[pattern] = marker = new Marker(pattern);
            MarkerModel model = new MarkerModel(this, file, name, marker);
            models.Add(model);
            markerModels.Add(model);
            return model;
        }

        /// <summary>
        /// The line of the module's language file at this index, or an empty string.
        /// </summary>
        public string LanguageTranslation(int index)
        {
            return index >= 0 && index < languageLines.Length ? languageLines[index] : string.Empty;
        }

        public IMaterial1 LoadMaterial(string name)
        {
            return new ModelMaterial(MaterialManager.Instance.Load(name), this);
        }

        public IMaterial1 DuplicateMaterial(IMaterial1 material)
        {
            Material m = ((ModelMaterial)material).Material;
            return new ModelMaterial(m.Clone(m.Name + "/" + (++generatedNames)), this);
        }

        public string GenerateTextureFromText(string text, string font)
        {
            return GenerateTextureFromText(text, font, 512);
        }

        /// <summary>
        /// Draws the text on a square texture of the given size and returns the texture's name.
        /// </summary>
        public string GenerateTextureFromText(string text, string font, int size)
        {
            string texture = "TextTexture" + (++generatedNames) + ".png";
            using (Bitmap bitmap = new Bitmap(size, size))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font f = new Font(font, size / 16f, GraphicsUnit.Pixel))
            using (MemoryStream png = new MemoryStream())
            {
                g.Clear(Color.Transparent);
                g.DrawString(text, f, Brushes.White, new RectangleF(0, 0, size, size));
                bitmap.Save(png, ImageFormat.Png);
                ResourceManager.AddCommonData(texture, png.ToArray());
            }
            return texture;
        }

        public void DisposeGeneratedTextTexture(string texture)
        {
            ResourceManager.RemoveCommonData(texture);
        }

        public IUserInterfaceElement1 LoadUserInterfaceScript(string script, bool visible)
        {
            return new UserInterfaceElement(script, visible);
        }

        public IParticleSystem1 LoadParticleSystemScript(string script)
        {
            ParticleSystem system = new ParticleSystem("Particles" + particles.Count, script);
            SceneNode node = new SceneNode();
            node.AttachObject(system);
            node.SetInitialState();
            particles.Add(system);
            return new ParticleSystemWrapper { app = this, system = particles.Count - 1, rot = Zalralix.Maths.Quaternion.Identity };
        }

        #endregion

        public void Dispose()
        {
            audioSystem.Dispose();
            CloseCamera();
            if (window != null)
                window.Dispose();
            ResourceManager.ClearCommonResources();
        }
    }
}
