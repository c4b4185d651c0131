/*
 * Holds a display name and a system internal name, both fixed at construction and exposed
 * read-only; the toolkit registers one at creation and more through AddCamera.
 */
namespace Zalralix.Toolkit.ArucoTK
{
    class ArucoTKDevice:Device
    {
        private string m_Name;
        private string m_SystemInternalName;

        public ArucoTKDevice(string name, string SystemInternalName)
        {
            m_Name = name;
            m_SystemInternalName = SystemInternalName;
        }


        public string Name
        {
            get { return m_Name; }
        }

        public string SystemInternalName
        {
            get { return m_SystemInternalName; }
        }


    }
}
