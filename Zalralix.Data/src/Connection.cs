/*
 * Tracks and controls the machine's internet link through wininet. Flags from
 * InternetGetConnectedState feed the status properties, and QueryUserConnection combines them to
 * decide whether to prompt a modem dial through ConnectModem. ConnectModem keeps the dial handle
 * in a static field that DisconnectModem later hangs up. Callers also bracket their own network
 * work with UsingConnection and NoLongerUsingConnection, whose shared counter raises the two
 * events.
 */
using System;
using System.Runtime.InteropServices;

namespace Zalralix.Data
{
	public static class Connection
	{
		#region InternetGetConnectedState

		/// <summary>
		/// Several bits may be set at once, so each member is tested with a mask.
		/// </summary>
		[Flags]
		private enum InternetConnectionState
		{
			INTERNET_CONNECTION_MODEM = 1,
			INTERNET_CONNECTION_LAN = 2,
			INTERNET_CONNECTION_PROXY = 4,
			INTERNET_RAS_INSTALLED = 16,
			INTERNET_CONNECTION_OFFLINE = 32,
			INTERNET_CONNECTION_CONFIGURED = 64
		}

		[DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState", CharSet = CharSet.Auto)]
		private static extern bool InternetGetConnectedState(ref InternetConnectionState lpdwFlags, Int32 dwReserved);

		#endregion

		#region InternetDial

		[Flags]
		private enum InternetDialFlags
		{
			INTERNET_DIAL_FORCE_PROMPT = 0x2000,
			INTERNET_DIAL_SHOW_OFFLINE = 0x4000,
			INTERNET_DIAL_UNATTENDED = 0x8000	
		}

		[DllImport("wininet.dll", EntryPoint = "InternetDial", CharSet = CharSet.Auto)]
		private static extern int InternetDial(IntPtr hwndParent, [MarshalAs(UnmanagedType.LPStr)] string strConnection, [MarshalAs(UnmanagedType.U4)] int dwFlags, ref int dwConnection, int dwReserved);

		#endregion

		#region InternetHangup

		[DllImport("wininet.dll", EntryPoint = "InternetHangup", CharSet = CharSet.Auto)]
		private static extern int InternetHangup(
			[MarshalAs(UnmanagedType.U4)] Int32 nConnection,
			[MarshalAs(UnmanagedType.U4)] Int32 dwReserved );

		#endregion

		#region ConnectionNoLongerInUse

		public static event EventHandler ConnectionNoLongerInUse;

		#endregion

		#region ConnectionInUse

		public static event EventHandler ConnectionInUse;

		#endregion

		#region UsingConnection

		/// <summary>
		/// Each UsingConnection call must be matched by one NoLongerUsingConnection call, or
		/// ConnectionNoLongerInUse never fires.
		/// </summary>
		private static volatile int connectionUseCount = 0;

		public static void UsingConnection()
		{
			// Interlocked lets exactly one caller see the change from 0 to 1, so two nested users
			// raise the event only once.
			if (System.Threading.Interlocked.Increment(ref connectionUseCount) == 1)
				if (ConnectionInUse != null) ConnectionInUse(null, EventArgs.Empty);
		}

		#endregion

		#region NoLongerUsingConnection

		public static void NoLongerUsingConnection()
		{
			if (System.Threading.Interlocked.Decrement(ref connectionUseCount) == 0)
				if (ConnectionNoLongerInUse != null) ConnectionNoLongerInUse(null, EventArgs.Empty);
		}

		#endregion

		#region UsingInternetConnection

		public static bool UsingInternetConnection
		{
			get
			{
				return connectionUseCount > 0;
			}
		}

		#endregion

		#region InternetConnectionAvaliable

        public static bool InternetConnectionAvaliable
		{
			get
			{
				InternetConnectionState flags = 0;

				if (!InternetGetConnectedState(ref flags, 0))
					return false;

				// A LAN or modem bit is needed, with OFFLINE clear, so proxy-only flags (4) give
				// false.
				return ((flags & InternetConnectionState.INTERNET_CONNECTION_LAN) != 0 ||
						(flags & InternetConnectionState.INTERNET_CONNECTION_MODEM) != 0) &&
						(flags & InternetConnectionState.INTERNET_CONNECTION_OFFLINE) == 0;
			}
		}

		#endregion

		/// <summary>
		/// Returns false only when no link is up, a modem is configured but not dialed, and the
		/// dial fails. modem is set to true only after a successful dial.
		/// </summary>
		public static bool QueryUserConnection(ref bool modem)
		{
			// Otherwise, check to see if a modem is available, but not dialed out
			if (!InternetConnectionAvaliable && ModemConnectionAvaliable && !ModemConnectionActive)
			{
				// If there is a modem connection and it isn't connected, prompt user
				if (ConnectModem())
					modem = true;
				else
					return false;
			}

			return true;
		}

		#region ModemConnectionAvaliable

		public static bool ModemConnectionAvaliable
		{
			get
			{
				InternetConnectionState flags = 0;

				if (!InternetGetConnectedState(ref flags, 0))
					return false;

				// The OFFLINE bit is ignored here, so flags 33 (MODEM plus OFFLINE) count as
				// available but not active.
				return !((flags & InternetConnectionState.INTERNET_CONNECTION_MODEM) == 0);
			}
		}

		#endregion

		#region ModemConnectionActive

		public static bool ModemConnectionActive
		{
			get
			{
				InternetConnectionState flags = 0;

				if (!InternetGetConnectedState(ref flags, 0))
					return false;

				return (flags & InternetConnectionState.INTERNET_CONNECTION_MODEM) != 0 &&
						(flags & InternetConnectionState.INTERNET_CONNECTION_OFFLINE) == 0;
			}
		}

		#endregion

		#region ConnectModem

		/// <summary>
		/// InternetDial fills this in and DisconnectModem reuses it. It is left unchanged when
		/// ConnectModem finds the modem already active.
		/// </summary>
		private static int connection;

		public static bool ConnectModem()
		{
			if (ModemConnectionActive)
				return true;

			// InternetDial returns 0 on success, so any error code maps to false.
			return InternetDial(IntPtr.Zero, "", (int)InternetDialFlags.INTERNET_DIAL_FORCE_PROMPT, ref connection, 0) == 0;
		}

		#endregion

		#region DisconnectModem

		public static void DisconnectModem()
		{
			if (!ModemConnectionActive)
				return;

			InternetHangup(connection, 0);
		}

		#endregion
	}
}
