using Zalralix.Toolkit;

namespace Zalralix.Toolkit.MXRToolKit
{
	public class Device : Zalralix.Toolkit.Device
	{
		protected internal string deviceName;
		protected internal string name;
		public Device(string deviceName, string name)
		{
			this.deviceName = deviceName;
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
				return this.deviceName;
			}
		}
	}
};
