// Stand-in for WMI (System.Management), which Mono lacks: only the members the program calls.
// Win32_NetworkAdapterConfiguration has one instance per adapter other than loopback;
// ReleaseDHCPLease takes that adapter down and RenewDHCPLease brings it up, through `ip link`.
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.NetworkInformation;

namespace System.Management
{
    public class ManagementClass
    {
        readonly string path;

        public ManagementClass(string path)
        {
            this.path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            if (path != "Win32_NetworkAdapterConfiguration")
            {
                throw new ManagementException("Not found: " + path);
            }
            List<ManagementObject> adapters = new List<ManagementObject>();
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    adapters.Add(new ManagementObject(ni.Name));
                }
            }
            return new ManagementObjectCollection(adapters);
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            this.items = items;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        readonly string adapter;

        internal ManagementObject(string adapter)
        {
            this.adapter = adapter;
        }

        /// <summary>
        /// Here inParameters and options are ignored and the result is the exit code of ip, whereas
        /// System.Management returns the method's out-parameters as a ManagementBaseObject.
        /// </summary>
        public object InvokeMethod(string methodName, object inParameters, object options)
        {
            string state;
            if (methodName == "ReleaseDHCPLease")
            {
                state = "down";
            }
            else if (methodName == "RenewDHCPLease")
            {
                state = "up";
            }
            else
            {
                throw new ManagementException("Not supported: " + methodName);
            }
            using (Process ip = Process.Start(new ProcessStartInfo("ip", "link set dev " + adapter + " " + state) { UseShellExecute = false }))
            {
                ip.WaitForExit();
                return ip.ExitCode;
            }
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }
}
