// Stand-in for Microsoft.VisualBasic.Devices.Computer, which neither .NET on Linux nor Debian's Mono has:
// only Name, this machine's name.
namespace Microsoft.VisualBasic.Devices
{
    public class Computer
    {
        public string Name
        {
            get { return System.Environment.MachineName; }
        }
    }
}
