/* Stand-in for the three wininet.dll entry points that Zalralix.Data/src/Connection.cs calls
 * (InternetGetConnectedState, InternetDial, InternetHangup), which Mono lacks. It is not wininet:
 * this machine is taken to be on a LAN, with no modem, so the state is "LAN" and online, a dial
 * fails and a hang-up does nothing. Built with gcc by the Zalralix.Data project and mapped by
 * Zalralix.Data.dll.config. */
#define INTERNET_CONNECTION_LAN 2
#define ERROR_NO_CONNECTION 668

int InternetGetConnectedState(int *flags, int reserved)
{
    (void)reserved;
    if (flags)
        *flags = INTERNET_CONNECTION_LAN;
    return 1;
}

int InternetDial(void *parent, const char *connection, int flags, int *handle, int reserved)
{
    (void)parent; (void)connection; (void)flags; (void)reserved;
    if (handle)
        *handle = 0;
    return ERROR_NO_CONNECTION;
}

int InternetHangup(int connection, int reserved)
{
    (void)connection; (void)reserved;
    return 0;
}
