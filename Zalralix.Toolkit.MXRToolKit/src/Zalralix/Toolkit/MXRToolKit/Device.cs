/*
 * Holds a device's display name and its system path, both set at construction and exposed
 * read-only through Name and SystemInternalName.
 */
using Zalralix.Toolkit;

namespace Zalralix.Toolkit.MXRToolKit
{
	public class Device : Zalralix.Toolkit.Device
	{
		protected internal string devicePath;
		protected internal string name;
		public Device(string devicePath, string name)
		{
			this.devicePath = devicePath;
			this.name = name;
		}
		public virtual string Name
		{
			get
			{
				return this.name;
			}
		}
		public virtual string SystemInternalName
		{
			get
			{
				return this.devicePath;
			}
		}
	}
};
