/*
 * Keeps video display settings as attributes on a single VideoConfig root element of an XML
 * document. The document is read from a machine public file through ImgPersistance, or built from
 * defaults and written out at once when that file is missing or fails to load. Each property reads
 * its attribute, with a fallback when the attribute is absent, and creates or updates it on set.
 * Changes stay in memory until SaveConfiguration replaces the file. In full screen, width and
 * height reads ignore the stored size and measure the primary screen instead.
 */
using Zalralix.Data;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Windows.Forms;


namespace Zalralix.Systems.Config
{
    public class ConfigurationManager
    {
        /// <summary>
        /// The whole settings document. Every property goes through its VideoConfig root element,
        /// so a loaded file whose root has another name makes each accessor throw a
        /// NullReferenceException.
        /// </summary>
        XmlDocument m_Config;
        /// <summary>
        /// The one name passed to every ImgPersistance call, so loading, writing defaults and
        /// saving all target the same file.
        /// </summary>
        string m_ConfigFileName = "pub_VideoConfig.xvid";


        /// <summary>
        /// When construction returns, m_Config holds either the parsed file or the freshly written
        /// defaults, so the properties can be used at once.
        /// </summary>
        public ConfigurationManager()
        {
            ImgPersistance pers = ImgPersistance.Instance;

            m_Config = new XmlDocument();

            if (!pers.PublicMachineFileExists(m_ConfigFileName))
            {
                setUpDefaults(pers);
            }
            else
            {
                using (Stream fIn = pers.OpenMachinePublicFile(m_ConfigFileName))
                {
                    // The bare catch takes any exception from Load, so a file that is not
                    // well-formed XML is replaced by defaults rather than failing construction.
                    try
                    {
                        m_Config.Load(fIn);
                    }
                    catch
                    {
                        // The damaged file is closed and whatever it had loaded dropped before
                        // the defaults are built and written over it.
                        fIn.Close();
                        m_Config.RemoveAll();
                        setUpDefaults(pers);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the root and its eight attributes, then saves straight away, so a first run or a
        /// damaged file leaves a readable file behind even if SaveConfiguration is never called.
        /// </summary>
        void setUpDefaults(ImgPersistance pers)
        {
            m_Config.AppendChild(m_Config.CreateNode(XmlNodeType.Element, "VideoConfig", ""));

            XmlAttribute attr = m_Config.CreateAttribute("fullScreen");
            attr.Value = "true";
            m_Config["VideoConfig"].Attributes.Append(attr);

            attr = m_Config.CreateAttribute("videoWidth");
            attr.Value = "800";
            m_Config["VideoConfig"].Attributes.Append(attr);

            attr = m_Config.CreateAttribute("videoHeight");
            attr.Value = "600";
            m_Config["VideoConfig"].Attributes.Append(attr);

            attr = m_Config.CreateAttribute("BPP");
            attr.Value = "32";
            m_Config["VideoConfig"].Attributes.Append(attr);

            attr = m_Config.CreateAttribute("device");
            attr.Value = "0";
            m_Config["VideoConfig"].Attributes.Append(attr);

            // The written default is true here, while the Mirrored getter falls back to false when
            // the attribute is absent; compatibilityMode has the same split.
            attr = m_Config.CreateAttribute("mirrored");
            attr.Value = "true";
            m_Config["VideoConfig"].Attributes.Append(attr);

            attr = m_Config.CreateAttribute("disableParticleEffect");
            attr.Value = "false";
            m_Config["VideoConfig"].Attributes.Append(attr);

            attr = m_Config.CreateAttribute("compatibilityMode");
            attr.Value = "true";
            m_Config["VideoConfig"].Attributes.Append(attr);
            


            using (Stream fOut = pers.CreateMachinePublicFile(m_ConfigFileName))
            {
                m_Config.Save(fOut);
            }
        }

        /// <summary>
        /// Deletes any existing file before creating a new one, so the file holds only the current
        /// document. No setter calls this, so property changes are lost unless it runs.
        /// </summary>
        public void SaveConfiguration()
        {
            ImgPersistance pers = ImgPersistance.Instance;

            if (pers.PublicMachineFileExists(m_ConfigFileName))
            {
                pers.DeleteMachinePublicFile(m_ConfigFileName);
            }

            using (Stream fOut = pers.CreateMachinePublicFile(m_ConfigFileName))
            {
                m_Config.Save(fOut);
            }
        }
        

        /// <summary>
        /// A missing attribute reads as false. The setter stores bool.ToString, "True" or "False",
        /// which bool.Parse reads back regardless of case; any other stored text makes the getter
        /// throw FormatException.
        /// </summary>
        public bool FullScreen
        {
            get
            {
                if (m_Config["VideoConfig"].Attributes["fullScreen"] == null)
                    return false;
                return bool.Parse(m_Config["VideoConfig"].Attributes["fullScreen"].Value);
            }
            set
            {
                if (m_Config["VideoConfig"].Attributes["fullScreen"] == null)
                {
                    XmlAttribute attr = m_Config.CreateAttribute("fullScreen");
                    attr.Value = value.ToString();
                    m_Config["VideoConfig"].Attributes.Append(attr);
                }
                else
                {
                    m_Config["VideoConfig"].Attributes["fullScreen"].Value = value.ToString();
                }
            }
        }
        public int VideoWidth
        {
            get
            {
                // The missing-attribute check comes before the full-screen check, so a file
                // without videoWidth yields 800 even in full screen. Otherwise full screen returns
                // the primary screen width and ignores the stored value.
                if(m_Config["VideoConfig"].Attributes["videoWidth"] == null)
                    return 800;
                if (FullScreen)
                    return Screen.PrimaryScreen.Bounds.Width;
                return int.Parse(m_Config["VideoConfig"].Attributes["videoWidth"].Value);
            }
            set
            {
                if (m_Config["VideoConfig"].Attributes["videoWidth"] == null)
                {
                    XmlAttribute attr = m_Config.CreateAttribute("videoWidth");
                    attr.Value = value.ToString();
                    m_Config["VideoConfig"].Attributes.Append(attr);
                }
                else
                {
                    m_Config["VideoConfig"].Attributes["videoWidth"].Value = value.ToString();
                }
            }
        }
        public int VideoHeight
        {
            get
            {
                if (m_Config["VideoConfig"].Attributes["videoHeight"] == null)
                    return 600;
                int height = Screen.PrimaryScreen.Bounds.Height;
                // Parsed before the full-screen branch, so an unparsable stored height throws even
                // though full screen never uses it.
                int curHeight = int.Parse(m_Config["VideoConfig"].Attributes["videoHeight"].Value);
                int taskBarHeight = 0;
                if (FullScreen)
                {
                    // Make up for the height of the task bar.
                    Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
                    Rectangle maximizedClient = GetMaximizedClientRectangle();
                    // The sum reduces to height minus the maximized client height, so full screen
                    // returns the client height of a maximized form. Example: height 1080, working
                    // area 1040, maximized client 1017 gives 40 + (1040 - 1017) = 63, and 1080 -
                    // 63 = 1017.
                    taskBarHeight = (height - workingArea.Height) + ((height - (height - workingArea.Height)) - maximizedClient.Height);
                    return height - taskBarHeight;
                }
                else
                {
                    // taskBarHeight is still 0 on this path, so the stored height comes back
                    // unchanged.
                    if (height == curHeight)
                        return curHeight - taskBarHeight;
                    return curHeight;
                }
            }
            // As with every setter here, only the in-memory attribute changes. The full-screen
            // measurement never affects what is stored.
            set
            {
                if (m_Config["VideoConfig"].Attributes["videoHeight"] == null)
                {
                    XmlAttribute attr = m_Config.CreateAttribute("videoHeight");
                    attr.Value = value.ToString();
                    m_Config["VideoConfig"].Attributes.Append(attr);
                }
                else
                {
                    m_Config["VideoConfig"].Attributes["videoHeight"].Value = value.ToString();
                }
            }
        }

        /// <summary>
        /// Returns the client rectangle of a form when its
        /// <see cref="Form.WindowState"/> is
        /// <see cref="FormWindowState.Maximized"/>.
        /// </summary>
        static Rectangle GetMaximizedClientRectangle()
        {
            Rectangle clientRectangle = Rectangle.Empty;
            Form f = new Form();
            f.WindowState = FormWindowState.Maximized;
            f.Opacity = 0;
            // Showing the form lets the maximized state take effect before ClientRectangle is
            // read, and opacity 0 keeps it from being seen. Each full-screen VideoHeight read
            // creates and closes one such form, so the caller must be on a thread that can create
            // windows.
            f.Show();
            clientRectangle = f.ClientRectangle;
            f.Close();

            return clientRectangle;
        }
        
        
        

        public int BPP
        {
            get
            {
                // A missing attribute reads as 32, matching the written default. An unparsable
                // number throws FormatException from int.Parse.
                if (m_Config["VideoConfig"].Attributes["BPP"] == null)
                    return 32;
                return int.Parse(m_Config["VideoConfig"].Attributes["BPP"].Value);
            }
            set
            {
                if (m_Config["VideoConfig"].Attributes["BPP"] == null)
                {
                    XmlAttribute attr = m_Config.CreateAttribute("BPP");
                    attr.Value = value.ToString();
                    m_Config["VideoConfig"].Attributes.Append(attr);
                }
                else
                {
                    m_Config["VideoConfig"].Attributes["BPP"].Value = value.ToString();
                }
            }
        }

        public int DisplayDevice
        {
            get
            {
                // Stored as an integer with a default of 0. The getter does no range check, so any
                // number written comes back as it is.
                if (m_Config["VideoConfig"].Attributes["device"] == null)
                    return 0;
                return int.Parse(m_Config["VideoConfig"].Attributes["device"].Value);
            }
            set
            {
                if (m_Config["VideoConfig"].Attributes["device"] == null)
                {
                    XmlAttribute attr = m_Config.CreateAttribute("device");
                    attr.Value = value.ToString();
                    m_Config["VideoConfig"].Attributes.Append(attr);
                }
                else
                {
                    m_Config["VideoConfig"].Attributes["device"].Value = value.ToString();
                }
            }
        }
        public bool Mirrored
        {
            get
            {
                if (m_Config["VideoConfig"].Attributes["mirrored"] == null)
                    return false;
                return bool.Parse(m_Config["VideoConfig"].Attributes["mirrored"].Value);
            }
            set
            {
                if (m_Config["VideoConfig"].Attributes["mirrored"] == null)
                {
                    XmlAttribute attr = m_Config.CreateAttribute("mirrored");
                    attr.Value = value.ToString();
                    m_Config["VideoConfig"].Attributes.Append(attr);
                }
                else
                {
                    m_Config["VideoConfig"].Attributes["mirrored"].Value = value.ToString();
                }
            }
        }
        public bool DisableParticleEffects
        {
            get
            {
                if (m_Config["VideoConfig"].Attributes["disableParticleEffect"] == null)
                    return false;
                return bool.Parse(m_Config["VideoConfig"].Attributes["disableParticleEffect"].Value);
            }
            set
            {
                if (m_Config["VideoConfig"].Attributes["disableParticleEffect"] == null)
                {
                    XmlAttribute attr = m_Config.CreateAttribute("disableParticleEffect");
                    attr.Value = value.ToString();
                    m_Config["VideoConfig"].Attributes.Append(attr);
                }
                else
                {
                    m_Config["VideoConfig"].Attributes["disableParticleEffect"].Value = value.ToString();
                }
            }
        }
        public bool CompatibilityMode
        {
            get
            {
                // Falls back to false when absent, although the written defaults set true.
                if (m_Config["VideoConfig"].Attributes["compatibilityMode"] == null)
                    return false;
                return bool.Parse(m_Config["VideoConfig"].Attributes["compatibilityMode"].Value);
            }
            set
            {
                if (m_Config["VideoConfig"].Attributes["compatibilityMode"] == null)
                {
                    XmlAttribute attr = m_Config.CreateAttribute("compatibilityMode");
                    attr.Value = value.ToString();
                    m_Config["VideoConfig"].Attributes.Append(attr);
                }
                else
                {
                    m_Config["VideoConfig"].Attributes["compatibilityMode"].Value = value.ToString();
                }
            }
        }
    }
}
