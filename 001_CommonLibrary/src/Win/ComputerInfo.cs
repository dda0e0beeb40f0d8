/*
 * Returns the machine name, and the MAC address of the first adapter, in GetAllNetworkInterfaces
 * order, that is not loopback and has a non-zero six-byte address.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace CommonLibrary.Win
{
    public class ComputerInfo
    {
        /// <summary>
        /// 第一块有物理地址的非回环网卡的 MAC，形如 00:0C:29:AB:CD:EF
        /// </summary>
        public static string MacAddress
        {
            get
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    byte[] address = ni.GetPhysicalAddress().GetAddressBytes();
                    if (ni.NetworkInterfaceType != NetworkInterfaceType.Loopback && address.Length == 6 && address.Any(b => b != 0))
                        return string.Join(":", address.Select(b => b.ToString("X2")));
                }
                // When no adapter qualifies, the result is an empty string, not null.
                return "";
            }
        }

        public static string ComputerName
        {
            get { return Environment.MachineName; }
        }
    }
}
