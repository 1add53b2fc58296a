// Stand-in for the Liferay Nativity library (com.liferay.nativity.control): the channel between
// the program and its Explorer extension (context menus, overlay icons). The extension is a
// device here: the Windows control only keeps whether it was asked to connect.
namespace com.liferay.nativity.control
{
    public abstract class NativityControl
    {
        /// <summary>Opens the channel; true when it is open.</summary>
        public abstract bool connect();

        /// <summary>Closes the channel; true when it was open.</summary>
        public abstract bool disconnect();
    }

    public class WindowsNativityControl : NativityControl
    {
        private volatile bool connected;

        public override bool connect()
        {
            connected = true;
            return true;
        }

        public override bool disconnect()
        {
            bool was = connected;
            connected = false;
            return was;
        }
    }
}
